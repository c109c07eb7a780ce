using System;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Settings of a search module, whose queries (SearchControl, SearchCF) filter the list.</summary>
    public partial class SearchController
    {
        public SearchSettings GetSearchSettings(int portalId, int moduleId)
        {
            throw new NotImplementedException("Search");
        }

        /// <summary>The custom-field template that the category's search form uses; 0 for none.</summary>
        public static int GetFieldTemplateByCategoryID(int moduleId, int categoryId)
        {
            throw new NotImplementedException("Advanced custom-field search");
        }
    }
}
