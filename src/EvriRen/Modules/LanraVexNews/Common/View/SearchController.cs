using System;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Settings of a search module, whose queries (SearchControl, SearchCF) filter the list.</summary>
    public partial class SearchController
    {
        /// <summary>The search module's settings: its rows of LanraVexNews_ModuleSettings named after SearchSettings' properties.</summary>
        public SearchSettings GetSearchSettings(int portalId, int moduleId)
        {
            SearchSettings settings = new SearchSettings { ModuleID = moduleId };
            SettingsController.ApplyModuleSettings(settings, moduleId);
            return settings;
        }

        /// <summary>The custom-field template that the category's search form uses; 0 for none.</summary>
        public static int GetFieldTemplateByCategoryID(int moduleId, int categoryId)
        {
            return Convert.ToInt32(DataConnection.ExecuteScalar("SELECT [TemplateGroupID] FROM [LanraVexNews_SearchCategoryTemplates] WHERE [ModuleID] = @ModuleID AND [CategoryID] = @CategoryID",
                "@ModuleID", moduleId, "@CategoryID", categoryId));
        }
    }
}
