using System;
using System.Collections.Specialized;

namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>
    /// The range of a list page. The page number comes from the query string: Pageno=[n] together with
    /// PageModuleIDQS=[module id] (so that each module on a page pages on its own); no number is the first page.
    /// Ranges are 1-based and inclusive: page n of size s lists items (n-1)*s+1 .. n*s. The load-more service's query string
    /// (moduleId=[module id]&amp;start=[n]) asks for the page holding item n.
    /// </summary>
    public class CalculateListArticlesFromTo
    {
        public const string PageNumberKey = "Pageno";
        public const string PageModuleKey = "PageModuleIDQS";
        public const string ServiceModuleKey = "moduleId";
        public const string ServiceStartKey = "start";

        public CalculateListArticlesFromTo(int moduleId, NameValueCollection queryString, SettingsController.NewsModuleSettings moduleSettings)
        {
            NumberOfItemsToList = Math.Max(moduleSettings.NumberOfPosts, 1);
            PagingIndex = GetPageNumber(moduleId, queryString);
            int start;
            if (queryString[ServiceModuleKey] == moduleId.ToString() && int.TryParse(queryString[ServiceStartKey], out start) && start > 0)
            {
                PagingIndex = (start - 1) / NumberOfItemsToList + 1;
            }
            int page = Math.Max(PagingIndex, 1);
            ItemsFrom = (page - 1) * NumberOfItemsToList + 1;
            ItemsTo = page * NumberOfItemsToList;
            TotalNumberOfItems = int.MaxValue;
        }

        /// <summary>The page number the query string asks for; 0 when it asks for none.</summary>
        public int PagingIndex { get; private set; }

        public int ItemsFrom { get; private set; }

        public int ItemsTo { get; private set; }

        /// <summary>Page size (module setting NumberOfPosts).</summary>
        public int NumberOfItemsToList { get; private set; }

        /// <summary>Most items the list may count; the list has no limit.</summary>
        public int TotalNumberOfItems { get; private set; }

        internal static int GetPageNumber(int moduleId, NameValueCollection queryString)
        {
            int page;
            if (queryString[PageModuleKey] == moduleId.ToString() && int.TryParse(queryString[PageNumberKey], out page) && page > 0)
            {
                return page;
            }
            return 0;
        }
    }
}
