/*
 * Renders the numbered paging links of one module's article list. The constructor reads the
 * current page through CalculateListArticlesFromTo.GetPageNumber and keeps every query-string
 * parameter except tabid, ctl and the two paging keys. GetPagingHTML counts the pages from the
 * item count and NumberOfPosts, and PageUrl builds each link from the kept parameters plus the
 * paging keys. Previous and next texts come from the resource file, with English fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Services.Localization;

namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>
    /// The paging links of a list: previous, the page numbers and next, each a link to the same page with
    /// Pageno=[n]&amp;PageModuleIDQS=[module id] and the request's other query-string parameters (cleanQueryString).
    /// Nothing when the list fits on one page or moves on by "load more" / scrolling.
    /// </summary>
    public class ArticleListPaging
    {
        private readonly int moduleId;
        private readonly SettingsController.NewsModuleSettings moduleSettings;
        private readonly int allItemsCount;
        private readonly int tabId;
        private readonly string resourceFile;
        /// <summary>
        /// Always 1 or more: a query string that names no page gives 0, which is raised to 1.
        /// </summary>
        private readonly int currentPage;
        /// <summary>
        /// Holds URL-encoded entries shared by every link; PageUrl copies the list before adding to
        /// it, so the entries never grow.
        /// </summary>
        private readonly List<string> keptParameters = new List<string>();

        /// <summary>The request's query string without tabid and the paging keys ("key=value&amp;..."), kept in the links.</summary>
        public string cleanQueryString;

        public ArticleListPaging(NameValueCollection queryString, int moduleId, SettingsController.NewsModuleSettings moduleSettings, int allItemsCount, bool useFriendlyUrls, int tabId, string tabName, int portalId, string resourceFile)
        {
            this.moduleId = moduleId;
            this.moduleSettings = moduleSettings;
            this.allItemsCount = allItemsCount;
            this.tabId = tabId;
            this.resourceFile = resourceFile;
            currentPage = Math.Max(CalculateListArticlesFromTo.GetPageNumber(moduleId, queryString), 1);

            foreach (string key in queryString.AllKeys)
            {
                if (key == null)
                {
                    // the bare flags ("&SRC"), stored under the null key, stay bare
                    keptParameters.AddRange(Array.ConvertAll(queryString.GetValues(key), HttpUtility.UrlEncode));
                    continue;
                }
                // tabid is dropped because NavigateURL supplies it from tabId, and the paging keys
                // are dropped because PageUrl sets them again per link.
                if (string.IsNullOrEmpty(key)
                    || key.Equals("tabid", StringComparison.OrdinalIgnoreCase)
                    || key.Equals("ctl", StringComparison.OrdinalIgnoreCase)
                    || key.Equals(CalculateListArticlesFromTo.PageNumberKey, StringComparison.OrdinalIgnoreCase)
                    || key.Equals(CalculateListArticlesFromTo.PageModuleKey, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // The indexer joins repeated values with commas, so "a=1&a=2" becomes a single
                // entry with the encoded value "1,2".
                keptParameters.Add(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(queryString[key]));
            }
            cleanQueryString = string.Join("&", keptParameters.ToArray());
        }

        public string GetPagingHTML()
        {
            SettingsController.NewsSettings newsSettings = moduleSettings as SettingsController.NewsSettings;
            // Only the Paged type renders links. The check applies only when the settings are
            // NewsSettings, so any other settings type is treated as paged.
            if (newsSettings != null && newsSettings.MainNewsPaginationType != MainNewsPaginationType.Paged)
            {
                return string.Empty;
            }

            // Uses the same floor of 1 as CalculateListArticlesFromTo, so the division below
            // cannot divide by zero.
            int pageSize = Math.Max(moduleSettings.NumberOfPosts, 1);
            // This is ceiling division: 23 items at 10 per page gives (23 + 9) / 10 = 3 pages.
            int pages = (allItemsCount + pageSize - 1) / pageSize;
            // Zero or one page, meaning 0 to pageSize items, renders nothing.
            if (pages <= 1)
            {
                return string.Empty;
            }

            StringBuilder html = new StringBuilder();
            html.Append("<div class=\"edn_pagination\" id=\"edn_pagination" + moduleId + "\"><ul>");
            if (currentPage > 1)
            {
                // URLs are attribute-encoded because the kept parameters join with '&' and may
                // hold quotes.
                html.Append("<li class=\"edn_previous\"><a href=\"" + HttpUtility.HtmlAttributeEncode(PageUrl(currentPage - 1)) + "\">" + Text("PagingPrevious.Text", "Previous") + "</a></li>");
            }
            // Every page number is listed without gaps, so 50 pages give 50 links.
            for (int page = 1; page <= pages; page++)
            {
                if (page == currentPage)
                {
                    html.Append("<li class=\"edn_active\"><span>" + page + "</span></li>");
                }
                else
                {
                    html.Append("<li><a href=\"" + HttpUtility.HtmlAttributeEncode(PageUrl(page)) + "\">" + page + "</a></li>");
                }
            }
            // A page number past the last one gets a previous link but no next link, and no page
            // is marked active.
            if (currentPage < pages)
            {
                html.Append("<li class=\"edn_next\"><a href=\"" + HttpUtility.HtmlAttributeEncode(PageUrl(currentPage + 1)) + "\">" + Text("PagingNext.Text", "Next") + "</a></li>");
            }
            html.Append("</ul></div>");
            return html.ToString();
        }

        private string PageUrl(int page)
        {
            List<string> parameters = new List<string>(keptParameters);
            // Page 1 gets no paging keys, so its link carries only the kept parameters. Page 3 of
            // module 412 adds Pageno=3 and PageModuleIDQS=412.
            if (page > 1)
            {
                parameters.Add(CalculateListArticlesFromTo.PageNumberKey + "=" + page);
                parameters.Add(CalculateListArticlesFromTo.PageModuleKey + "=" + moduleId);
            }
            return Globals.NavigateURL(tabId, string.Empty, parameters.ToArray());
        }

        private string Text(string key, string fallback)
        {
            string text = Localization.GetString(key, resourceFile);
            // An empty or missing resource string falls back to the English text.
            return string.IsNullOrEmpty(text) ? fallback : text;
        }
    }
}
