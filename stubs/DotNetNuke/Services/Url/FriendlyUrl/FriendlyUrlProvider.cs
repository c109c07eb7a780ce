// Stand-in for DNN's DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider: the stand-in has no URL rewriting, so it gives the plain URL.
using System;
using System.Text;
using DotNetNuke.Common;
using DotNetNuke.Entities.Tabs;

namespace DotNetNuke.Services.Url.FriendlyUrl
{
    public class FriendlyUrlProvider
    {
        private static readonly FriendlyUrlProvider provider = new FriendlyUrlProvider();

        public static FriendlyUrlProvider Instance()
        {
            return provider;
        }

        public string FriendlyUrl(TabInfo tab, string path)
        {
            return FriendlyUrl(tab, path, string.Empty);
        }

        // path is "~/Page.aspx?query", "Page.aspx?query", a bare query "a=1&b=2" or friendly segments "/a/1/b/2";
        // the result is "/Page.aspx?query" (Default.aspx unless the path names a page), with tabid=<tab> first when the query has none.
        // pageName only names the page in a rewritten URL and is not used.
        public string FriendlyUrl(TabInfo tab, string path, string pageName)
        {
            string page = "Default.aspx";
            string query = path ?? string.Empty;
            int questionMark = query.IndexOf('?');
            if (questionMark >= 0)
            {
                string before = query.Substring(0, questionMark).TrimStart('~', '/');
                if (before.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
                {
                    page = before;
                }
                query = query.Substring(questionMark + 1);
            }
            else if (query.StartsWith("/"))
            {
                string[] segments = query.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                StringBuilder pairs = new StringBuilder();
                for (int i = 0; i + 1 < segments.Length; i += 2)
                {
                    pairs.Append((pairs.Length > 0 ? "&" : string.Empty) + segments[i] + "=" + segments[i + 1]);
                }
                query = pairs.ToString();
            }
            query = query.TrimStart('&');
            if (tab != null && ("&" + query).IndexOf("&tabid=", StringComparison.OrdinalIgnoreCase) < 0)
            {
                query = "tabid=" + tab.TabID + (query.Length > 0 ? "&" + query : string.Empty);
            }
            return Globals.ApplicationPath + "/" + page + (query.Length > 0 ? "?" + query : string.Empty);
        }
    }
}
