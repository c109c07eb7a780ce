/*
 * Swaps bracketed tokens in templates and article text for generated values: sized image URLs,
 * category link lists, document and article links, query-string values, DNN user/portal/tab/module
 * values, and the privacy and terms URLs. The image and category scanners find a start text, cut
 * up to the next ']', replace that span and resume after the inserted text; the rest use regular
 * expressions or Replace. Methods taking ref rewrite the caller's string. ImageUrl serves both the
 * sized tokens and the default thumbnail, and may write resized copies to disk.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Tokens
{
    /// <summary>Replacement of the tokens of templates and article texts.</summary>
    public static class TokenReplace
    {
        private const string PrivacyPageUrlToken = "[PRIVACYURL]";
        private const string TermsPageUrlToken = "[TERMSURL]";

        /// <summary>
        /// Replaces the image tokens that start with tokenStart: tokenStart...Image-[width]-[height]] becomes the URL of a
        /// copy of the article image of that size; the other tokenStart...] tokens (field declarations) are removed.
        /// Returns the URL of the image at the module's thumbnail size ("" when the article has no image). Copies are
        /// made proportionally when resizeSuffix is DNNStaticStrings.ProportionalResizeMode, else cropped.
        /// </summary>
        public static string ReplaceImageToken(SettingsController.NewsModuleSettings settings, ref string html, string tokenStart, int moduleId, int articleId,
            string articleImage, string resizeSuffix, string homeDirectory, string homeDirectoryMapPath)
        {
            // Computed before the scan whether or not any token exists, so the thumbnail copy can
            // be created even for html with no image tokens.
            string defaultUrl = ImageUrl(settings, moduleId, articleId, articleImage, resizeSuffix, homeDirectory, homeDirectoryMapPath, settings.ThumbImageWidth, settings.ThumbImageHeight);
            int start = html.IndexOf(tokenStart, StringComparison.Ordinal);
            while (start != -1)
            {
                // A start with no later ']' stops the loop and leaves the rest of html untouched.
                int end = html.IndexOf(']', start + tokenStart.Length);
                if (end == -1)
                {
                    break;
                }
                string body = html.Substring(start + tokenStart.Length, end - start - tokenStart.Length);
                // For tokenStart "[Art:", "[Art:Image-300-200]" gives body "Image-300-200" and a
                // 300 by 200 copy, while "[Art:Title]" does not match and is deleted; the size
                // must end the body.
                Match size = Regex.Match(body, @"Image-(\d+)-(\d+)$");
                string replacement = size.Success
                    ? ImageUrl(settings, moduleId, articleId, articleImage, resizeSuffix, homeDirectory, homeDirectoryMapPath, int.Parse(size.Groups[1].Value), int.Parse(size.Groups[2].Value))
                    : string.Empty;
                html = html.Remove(start, end + 1 - start).Insert(start, replacement);
                // Resuming after the inserted text keeps a replacement that contains tokenStart
                // from being scanned again; an empty replacement resumes at the same index.
                start = html.IndexOf(tokenStart, start + replacement.Length, StringComparison.Ordinal);
            }
            return defaultUrl;
        }

        /// <summary>
        /// Replaces the category list tokens &lt;{CategoryList:[separator]] with links to the module's list of each
        /// category, joined by the separator.
        /// </summary>
        public static void Categories(ref string html, int moduleId, CategoryLink selectedCategoryLink, List<CatalogCategory> categories,
            Dictionary<int, SharingInfo> sharingInfoByPortal, string applicationPath)
        {
            const string tokenStart = "<{CategoryList:";
            // Read from the current request's portal settings, so a current portal with an active
            // tab is required.
            int tabId = PortalSettings.Current.ActiveTab.TabID;
            int start = html.IndexOf(tokenStart, StringComparison.Ordinal);
            while (start != -1)
            {
                int end = html.IndexOf(']', start + tokenStart.Length);
                if (end == -1)
                {
                    break;
                }
                // For "<{CategoryList:, ]" the separator is ", "; a null category list joins to
                // "", so the token is just removed.
                string separator = html.Substring(start + tokenStart.Length, end - start - tokenStart.Length);
                // Category names are HTML-encoded, but the URLs from GetURL are inserted as
                // returned.
                string links = string.Join(separator, (categories ?? new List<CatalogCategory>()).Select(c =>
                    "<a href=\"" + c.GetURL(c.PortalID, tabId, moduleId, null, false, string.Empty) + "\">" + HttpUtility.HtmlEncode(c.CategoryName) + "</a>"));
                html = html.Remove(start, end + 1 - start).Insert(start, links);
                start = html.IndexOf(tokenStart, start + links.Length, StringComparison.Ordinal);
            }
        }

        /// <summary>Replaces [DOCUMENTLINK:id] in an article text with the download link of that document of the article.</summary>
        public static void ReplaceDocumentToken(ref string text, int portalId, int moduleId, int articleId, string controlPath, int userId)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // Only numeric ids match, so "[DOCUMENTLINK:abc]" stays. The token's digits become
            // DocumentID beside the given portal, module and article.
            text = Regex.Replace(text, @"\[DOCUMENTLINK:(\d+)\]", m =>
                controlPath + EvriRen.Constants.Constants.GetDocLink + "&PortalId=" + portalId + "&ModuleID=" + moduleId + "&ArticleID=" + articleId + "&DocumentID=" + m.Groups[1].Value);
        }

        /// <summary>Replaces [ARTICLELINK:id] in an article text with the link that opens that article in the module.</summary>
        public static void ReplaceLinkToken(ref string text, int portalId, int moduleId, int tabId, int articleId, string controlPath, string localeCode, bool useFriendlyUrls)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // For localeCode "en-US" this is "language=en-US"; for no locale it is empty.
            string language = string.IsNullOrEmpty(localeCode) ? string.Empty : "language=" + localeCode;
            // The token's digits are passed as the article id of the link, together with the given
            // module and tab.
            text = Regex.Replace(text, @"\[ARTICLELINK:(\d+)\]", m =>
                LanraVexNewsLinkManager.CreateArticleLink(useFriendlyUrls, portalId, m.Groups[1].Value, null, string.Empty, string.Empty, null, null, moduleId, tabId, language, string.Empty, null, portalId));
        }

        /// <summary>Replaces [QS:key] with the (HTML-encoded) query-string value of key, "" when it has none.</summary>
        public static string QueryStringExpressionReplacer(string html, NameValueCollection queryString)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            // IgnoreCase covers the "QS:" prefix; the key is looked up as written, and a missing
            // key becomes "" rather than staying. "[QS:page]" with ?page=2 gives "2".
            return Regex.Replace(html, @"\[QS:([^\]]+)\]", m => HttpUtility.HtmlEncode(queryString[m.Groups[1].Value] ?? string.Empty), RegexOptions.IgnoreCase);
        }

        /// <summary>Replaces DNN's tokens of the user, portal, tab and module: [User:DisplayName], [Portal:PortalName], [Module:ModuleID]...</summary>
        public static string ReplaceDNNTokens(int moduleId, UserInfo user, string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            PortalSettings portalSettings = PortalSettings.Current;
            // Keys ignore case, as does the regex, so "[user:displayname]" resolves. user must not
            // be null, and a missing ActiveTab makes the tab values empty.
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "User:UserID", user.UserID.ToString() },
                { "User:Username", user.Username },
                { "User:DisplayName", user.DisplayName },
                { "User:Email", user.Email },
                { "Portal:PortalID", portalSettings.PortalId.ToString() },
                { "Portal:PortalName", portalSettings.PortalName },
                { "Portal:HomeDirectory", portalSettings.HomeDirectory },
                { "Tab:TabID", portalSettings.ActiveTab != null ? portalSettings.ActiveTab.TabID.ToString() : string.Empty },
                { "Tab:TabName", portalSettings.ActiveTab != null ? portalSettings.ActiveTab.TabName : string.Empty },
                { "Module:ModuleID", moduleId.ToString() }
            };
            // The name part is letters only, so names with digits or underscores never match; an
            // unknown name such as "[User:Phone]" is left as written.
            return Regex.Replace(html, @"\[(User|Portal|Tab|Module):([A-Za-z]+)\]", m =>
            {
                string value;
                return values.TryGetValue(m.Groups[1].Value + ":" + m.Groups[2].Value, out value) ? HttpUtility.HtmlEncode(value) : m.Value;
            }, RegexOptions.IgnoreCase);
        }

        /// <summary>Replaces [PRIVACYURL] with the portal's privacy page.</summary>
        public static void ReplaceDNNPrivacyPageUrlToken(ref string html, PortalSettings portalSettings)
        {
            // The Contains check is case-sensitive, so "[privacyurl]" stays; ActiveTab is
            // dereferenced and must be set, as for the terms token below.
            if (!string.IsNullOrEmpty(html) && html.Contains(PrivacyPageUrlToken))
            {
                html = html.Replace(PrivacyPageUrlToken, Globals.NavigateURL(portalSettings.ActiveTab.TabID, "Privacy"));
            }
        }

        /// <summary>Replaces [TERMSURL] with the portal's terms page.</summary>
        public static void ReplaceDNNTermsPageUrlToken(ref string html, PortalSettings portalSettings)
        {
            if (!string.IsNullOrEmpty(html) && html.Contains(TermsPageUrlToken))
            {
                html = html.Replace(TermsPageUrlToken, Globals.NavigateURL(portalSettings.ActiveTab.TabID, "Terms"));
            }
        }

        private static string ImageUrl(SettingsController.NewsModuleSettings settings, int moduleId, int articleId, string articleImage, string resizeSuffix,
            string homeDirectory, string homeDirectoryMapPath, int width, int height)
        {
            // Without an image, every size, the default thumbnail included, is the empty string.
            if (string.IsNullOrEmpty(articleImage))
            {
                return string.Empty;
            }
            string image = NewsData.RelativeToHome(homeDirectory, articleImage);
            string folder = DNNStaticStrings.DocumentImagesFolderPrefix + articleId + DNNStaticStrings.ForwardSlash;
            // Any resizeSuffix other than ProportionalResizeMode selects cropping and an empty
            // mode part in the resized path.
            bool proportional = resizeSuffix == DNNStaticStrings.ProportionalResizeMode;
            string resized = NewsData.ResizedImagePath(folder, width, height, proportional ? DNNStaticStrings.ProportionalResizeMode : string.Empty, moduleId, DNNStaticStrings.ArticleImagesFolderName, image);
            // A home of "/home" or "/home/" becomes "/home/", so the joined URL has exactly one
            // slash.
            string home = homeDirectory.TrimEnd('/') + "/";
            // An existing copy is reused without regenerating it; if the source file is also
            // missing, the original image's URL is returned instead.
            if (!File.Exists(Path.Combine(homeDirectoryMapPath, resized)))
            {
                if (!File.Exists(Path.Combine(homeDirectoryMapPath, image)))
                {
                    return home + image;
                }
                if (proportional)
                {
                    NewsData.ProportionalyResizeImage(homeDirectoryMapPath, homeDirectory, image, width, height, folder, moduleId, settings.ArticleImageJpegQuality, DNNStaticStrings.ArticleImagesFolderName, false, 95);
                }
                else
                {
                    NewsData.SmartResizeAndCrop(homeDirectoryMapPath, homeDirectory, image, width, height, folder, moduleId, settings.ArticleImageJpegQuality, DNNStaticStrings.ArticleImagesFolderName, settings.CropResizeMode, false, 95);
                }
            }
            // Reached when the copy already existed or a resize call was just made for this path.
            return home + resized;
        }
    }
}
