using System;
using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Article links.
    /// </summary>
    public static class NewsLinksDB
    {
        /// <summary>The article's links the user may see, localized.</summary>
        public static List<LinkView> GetArticleLinks(int articleID, int portalID, int moduleID, int userID, bool permShowAllCategories, bool isAdminOrSuperUser, bool permissionsPMSource, string localeCode, bool showAllCategories, bool articlePMSource)
        {
            throw new NotImplementedException("Article links block");
        }
    }
}
