/*
 * Builds the module's URLs from a list of query-string parameters: fixed ones first, then caller
 * fragments split by AddFragments. The list goes either to the DNN friendly-URL provider for the
 * page's tab or to Globals.NavigateURL. Only CreateArticleLink adds a page name.
 */
using System;
using System.Collections.Generic;
using DotNetNuke.Common;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Url.FriendlyUrl;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>Links to articles and to article lists.</summary>
    public static class LanraVexNewsLinkManager
    {
        /// <summary>
        /// The link that opens an article in a module: the module's page with ArticlesID=[article]&amp;AID=[module]
        /// [&amp;RID=[recurring event]] and the extra query-string fragments ("a=1&amp;b=2"). An article whose detailType
        /// is "External" links to its detailTypeData. With friendly URLs the article's name (titleLink, else the
        /// title with the SEO replacements) names the page.
        /// </summary>
        public static string CreateArticleLink(bool useFriendlyUrls, int portalId, string articleId, int? recurringId, string title, string titleLink,
            string detailType, string detailTypeData, int moduleId, int tabId, string queryString, string additionalQueryString,
            Dictionary<string, string> characterReplacements, int articlePortalId)
        {
            // External articles skip all parameter building. The comparison ignores case, and an
            // empty target falls back to the normal link.
            if (string.Equals(detailType, "External", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(detailTypeData))
            {
                return detailTypeData;
            }

            // The URL keeps this order: article, module, optional recurrence, then queryString and
            // additionalQueryString fragments as written.
            List<string> parameters = new List<string> { "ArticlesID=" + articleId, "AID=" + moduleId };
            if (recurringId.HasValue)
            {
                parameters.Add("RID=" + recurringId.Value);
            }
            AddFragments(parameters, queryString);
            AddFragments(parameters, additionalQueryString);

            if (useFriendlyUrls)
            {
                // A titleLink is used verbatim. Otherwise the title gets the portal's SEO
                // character replacements before being cleaned for the URL.
                string pageName = string.IsNullOrEmpty(titleLink)
                    ? EvriRen.StringHelpers.StringHelpers.CleanNameForURLQuery(EvriRen.StringHelpers.StringHelpers.ReplaceCharacters(title, characterReplacements))
                    : titleLink;
                TabInfo tab = new TabController().GetTab(tabId, portalId, false);
                // The provider receives a tabid-led query string of all parameters plus
                // "[name].aspx" as the page name.
                return FriendlyUrlProvider.Instance().FriendlyUrl(tab, "tabid=" + tabId + "&" + string.Join("&", parameters), pageName + ".aspx");
            }
            // Without friendly URLs the parameters are passed as an array with an empty control
            // key.
            return Globals.NavigateURL(tabId, string.Empty, parameters.ToArray());
        }

        /// <summary>The module's list of the articles of an author (Event=[module]&amp;AuthorIDQS=[user]&amp;SRC).</summary>
        public static string AuthorRSSUrl(int userId, string displayName, bool useFriendlyUrls, int portalId, int tabId, int moduleId, string queryString, string localeCode)
        {
            // "SRC" is a bare key with no value. The display name is cleaned for URL use rather
            // than encoded.
            List<string> parameters = new List<string>
            {
                "Event=" + moduleId,
                "AuthorIDQS=" + userId,
                "AuthorName=" + EvriRen.StringHelpers.StringHelpers.CleanNameForURLQuery(displayName),
                "SRC"
            };
            AddFragments(parameters, queryString);
            // The language parameter comes after the caller's fragments and is left out when no
            // locale is given.
            if (!string.IsNullOrEmpty(localeCode))
            {
                parameters.Add("language=" + localeCode);
            }

            if (useFriendlyUrls)
            {
                TabInfo tab = new TabController().GetTab(tabId, portalId, false);
                return FriendlyUrlProvider.Instance().FriendlyUrl(tab, "tabid=" + tabId + "&" + string.Join("&", parameters));
            }
            return Globals.NavigateURL(tabId, string.Empty, parameters.ToArray());
        }

        /// <summary>
        /// "a=1&amp;&amp;b=2" becomes "a=1" and "b=2": empty pieces are dropped, nothing is
        /// decoded, and duplicates of earlier parameters are kept.
        /// </summary>
        private static void AddFragments(List<string> parameters, string queryString)
        {
            if (string.IsNullOrEmpty(queryString))
            {
                return;
            }
            parameters.AddRange(queryString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
