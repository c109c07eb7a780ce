using System;
using System.Web;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public static class UrlHelper
    {
        /// <summary>The URL of a resource of the site ("~/x", "/x" or "x") as an absolute URL of the current request's host.</summary>
        public static string GetResourceAbsoluteUrl(HttpContext context, string url)
        {
            if (string.IsNullOrEmpty(url) || url.Contains("://") || url.StartsWith("//"))
            {
                return url;
            }
            if (url.StartsWith("~"))
            {
                url = VirtualPathUtility.ToAbsolute(url);
            }
            else if (!url.StartsWith("/"))
            {
                url = VirtualPathUtility.ToAbsolute("~/" + url);
            }
            return new Uri(context.Request.Url, url).ToString();
        }
    }
}
