using System;
using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.Categories;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Article data shared by several views.
    /// </summary>
    public static class NewsDataDB
    {
        /// <summary>The categories the user may view in the module.</summary>
        public static List<Category> GetViewCategories(int moduleID, int portalID, int userID, bool permissionsPMSource)
        {
            throw new NotImplementedException("Related articles");
        }
    }
}
