using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace EvriRen.Modules.LanraVexNews.BannersModuleIntegration
{
    /// <summary>
    /// Integration with a banners module: [BANNERS:...] tokens in the rendered HTML show its banners.
    /// </summary>
    public static class BannersController
    {
        private static readonly Regex BannersToken = new Regex(@"\[BANNERS:[^\]]*\]", RegexOptions.IgnoreCase);

        /// <summary>
        /// Replaces the banner tokens of html. No banners module is installed on this host, so the tokens are
        /// removed and bannerIds (the banners already shown on the page) stays as it is.
        /// </summary>
        public static string ReplaceBannersModuleToken(HttpRequest request, int portalId, int moduleId, string homeDirectory, string html, int articleId, ref List<int> bannerIds)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            return BannersToken.Replace(html, string.Empty);
        }
    }
}
