using System.Collections.Generic;
using DotNetNuke.Common;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    /// <summary>A category (row of LanraVexNews_Categories) as category blocks show it.</summary>
    public class CatalogCategory
    {
        public int CategoryID { get; set; }

        public int PortalID { get; set; }

        public int? ParentCategoryID { get; set; }

        public string CategoryName { get; set; }

        /// <summary>Description (HTML-encoded).</summary>
        public string CategoryText { get; set; }

        /// <summary>Image file, relative to the portal's home directory.</summary>
        public string CategoryImage { get; set; }

        /// <summary>Depth in the category tree (0 for a top category).</summary>
        public int Level { get; set; }

        /// <summary>The category's rendered template part.</summary>
        public string ViewHtml { get; set; }

        /// <summary>
        /// Link to the module's list of the category's articles (Event=[module]&amp;New=[category] plus the list filter).
        /// </summary>
        public string GetURL(int portalId, int tabId, int moduleId, Dictionary<string, string> characterReplacements, bool useFriendlyUrls, string listFilter)
        {
            return Globals.NavigateURL(tabId, string.Empty, "Event=" + moduleId, "New=" + CategoryID, "SRC", listFilter);
        }

        /// <summary>The category as articles carry it.</summary>
        public Article.Category GetArticleCategory()
        {
            return new Article.Category { Id = CategoryID, Name = CategoryName, Image = CategoryImage, PortalID = PortalID };
        }
    }
}
