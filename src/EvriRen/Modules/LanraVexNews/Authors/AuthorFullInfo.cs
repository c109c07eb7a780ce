using System.Web;

namespace EvriRen.Modules.LanraVexNews.Authors
{
    /// <summary>
    /// The hidden window with an author's full profile that the [author:fullinfo] link opens.
    /// </summary>
    public static class AuthorFullInfo
    {
        /// <summary>
        /// A hidden container with id "edn_authorFullInfo_{moduleId}_{userId}" holding the title and the profile HTML;
        /// openSimpleModalFromIframe_{moduleId}(moduleId, userId, title, width) shows it.
        /// </summary>
        public static string GenerateFullInfoModalWindowHtml(int moduleId, int userId, string title, string profileHtml)
        {
            return "<div id=\"edn_authorFullInfo_" + moduleId + "_" + userId + "\" class=\"edn_authorFullInfo\" style=\"display:none;\" title=\""
                + HttpUtility.HtmlAttributeEncode(title) + "\"><div class=\"edn_authorFullInfoContent\">" + profileHtml + "</div></div>";
        }
    }
}
