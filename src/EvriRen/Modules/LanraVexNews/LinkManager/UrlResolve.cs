using System.Collections.Generic;
using DotNetNuke.Common;

namespace EvriRen.Modules.LanraVexNews.LinkManager
{
    /// <summary>Links to the module's own views (view=...), opened on the module's page.</summary>
    public static class UrlResolve
    {
        /// <summary>
        /// The module's page with mid=[module], the view parameter and the extra parameters; popUp=true when the
        /// portal opens admin views without the skin.
        /// </summary>
        public static string GetUrl(int tabId, int moduleId, string view, bool useAdminNoSkinUrl, List<string> parameters)
        {
            List<string> all = new List<string> { "mid=" + moduleId, view };
            if (parameters != null)
            {
                all.AddRange(parameters);
            }
            if (useAdminNoSkinUrl)
            {
                all.Add("popUp=true");
            }
            return Globals.NavigateURL(tabId, string.Empty, all.ToArray());
        }

        /// <summary>The article editor (view=add) for an article [and an event date].</summary>
        public static string GetArticleEditUrl(int tabId, int moduleId, bool useAdminNoSkinUrl, int articleId, int? recurringId, List<string> parameters)
        {
            List<string> all = new List<string> { "articleid=" + articleId };
            if (recurringId.HasValue)
            {
                all.Add("recurringid=" + recurringId.Value);
            }
            if (parameters != null)
            {
                all.AddRange(parameters);
            }
            return GetUrl(tabId, moduleId, "view=add", useAdminNoSkinUrl, all);
        }
    }
}
