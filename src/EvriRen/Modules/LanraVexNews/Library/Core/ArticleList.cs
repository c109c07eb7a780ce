using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Tokens;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Renders the items of an article list from the item part of the list template, the text between
    /// [REPEATER:START:ARTICLE] and [REPEATER:END:ARTICLE]. Tokens of the item part:
    /// [ARTICLEID]; [TITLE]; [ARTICLE] (the article's text); [TITLELINK] (URL that opens the article: this module's page with ArticlesID=[id]&amp;AID=[module]
    /// [&amp;RID=[event date]], with OpenArticleLinkInListMode also PublicOpenArticleModuleId=[module] [&amp;PublicOpenArticleRecurringEventID=[event date]]
    /// (the list with the article on top), another page when the module setting OpenLinksInPage is "[tab id]-[module id]", or the
    /// article's outside link for an External article); [SUMMARY]; [PUBLISHDATE] and [PUBLISHDATE:format] (in the
    /// portal's time zone); [EVENTDATE] and [EVENTDATE:format] (start of the listed event date, empty for an article),
    /// [EVENTENDDATE] and [EVENTENDDATE:format] (its end, empty when the date hides it); [IF:EVENT]...[/IF:EVENT];
    /// a date with its own text (HasContent) gives [SUMMARY] and [ARTICLE] from the date;
    /// [AUTHOR] (the author alias, else the author's display name); [CATEGORIES] (the article's categories);
    /// [IF:SUMMARY]...[/IF:SUMMARY], [IF:AUTHOR]...[/IF:AUTHOR], [IF:CATEGORIES]...[/IF:CATEGORIES] (kept only when the
    /// article has one). The init*/includeAddThis flags tell the control which scripts the rendered items need; the
    /// plain tokens need none.
    /// </summary>
    public class ArticleList
    {
        public const string ItemStart = "[REPEATER:START:ARTICLE]";
        public const string ItemEnd = "[REPEATER:END:ARTICLE]";

        private static readonly Regex DateToken = new Regex(@"\[(PUBLISHDATE|EVENTDATE|EVENTENDDATE)(:([^\]]*))?\]");

        private readonly SettingsController.NewsModuleSettings moduleSettings;
        private readonly UrlMeta urlMeta;
        private readonly SettingsController.TokenAnalizerSettings tokenOptions;
        private readonly string listFilter;
        private readonly string socialQueryString;
        private readonly string itemTemplate;
        private readonly Dictionary<string, string> authorNames = new Dictionary<string, string>();

        public bool includeAddThis;
        public string addThisProfileId = string.Empty;
        public bool initContactForm;
        public bool initAuthorFullInfo;
        public bool initHtmlComments;
        public bool initGravityGallery;

        public ArticleList(HttpRequest request, PortalSettings portalSettings, UserInfo user, SettingsController.NewsPortalSettings newsPortalSettings, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, UrlMeta urlMeta, RequestControlMeta controlMeta, SettingsController.TokenAnalizerSettings tokenOptions, string listFilter, string controlPath, int pageSize, string localeCode, string socialQueryString, string controlResxFile, string eventRegistrationResxFile, string mainControlResxFile, string commentsResxFile, bool isSecondaryList, string template)
        {
            this.moduleSettings = moduleSettings;
            this.urlMeta = urlMeta;
            this.tokenOptions = tokenOptions;
            this.listFilter = listFilter;
            this.socialQueryString = socialQueryString;

            itemTemplate = string.Empty;
            int start = string.IsNullOrEmpty(template) ? -1 : template.IndexOf(ItemStart, StringComparison.Ordinal);
            if (start != -1)
            {
                int end = template.IndexOf(ItemEnd, start, StringComparison.Ordinal);
                if (end != -1)
                {
                    itemTemplate = template.Substring(start + ItemStart.Length, end - start - ItemStart.Length);
                }
            }
        }

        /// <summary>The HTML of one list item.</summary>
        public string GetHTMLDisplayListBySettings(Article article, int index, UserInfo user, string pageTitle, PortalSettings portalSettings, bool isAjaxRequest)
        {
            Article.ArticleEventInfo eventInfo = article.EventInfo;
            bool ownText = eventInfo != null && eventInfo.HasContent;
            string summary = ownText ? HttpUtility.HtmlDecode(eventInfo.Summary ?? string.Empty) : string.IsNullOrEmpty(article.Summary) ? string.Empty : HttpUtility.HtmlDecode(article.Summary);
            string author = GetAuthorName(article);
            StringBuilder categories = new StringBuilder();
            foreach (Article.Category category in article.Categories)
            {
                if (categories.Length > 0)
                {
                    categories.Append(", ");
                }
                categories.Append("<span class=\"edn_category\">" + HttpUtility.HtmlEncode(category.Name) + "</span>");
            }

            string html = itemTemplate;
            html = KeepIf(html, "SUMMARY", summary.Length > 0);
            html = KeepIf(html, "AUTHOR", author.Length > 0);
            html = KeepIf(html, "CATEGORIES", categories.Length > 0);
            html = KeepIf(html, "EVENT", eventInfo != null);

            StringBuilder sb = new StringBuilder(html);
            sb.Replace("[ARTICLEID]", article.ArticleID.ToString(CultureInfo.InvariantCulture));
            sb.Replace("[TITLELINK]", HttpUtility.HtmlAttributeEncode(GetArticleUrl(article)));
            sb.Replace("[TITLE]", HttpUtility.HtmlEncode(article.Title));
            sb.Replace("[SUMMARY]", summary);
            sb.Replace("[ARTICLE]", HttpUtility.HtmlDecode((ownText ? eventInfo.Article : article.ArticleText) ?? string.Empty));
            sb.Replace("[AUTHOR]", HttpUtility.HtmlEncode(author));
            sb.Replace("[CATEGORIES]", categories.ToString());
            html = sb.ToString();

            html = DateToken.Replace(html, match =>
            {
                DateTime? date = match.Groups[1].Value == "PUBLISHDATE" ? article.PublishDate : eventInfo == null ? (DateTime?)null
                    : match.Groups[1].Value == "EVENTDATE" ? eventInfo.StartDate : eventInfo.ShowEndDate ? eventInfo.EndDate : (DateTime?)null;
                if (!date.HasValue)
                {
                    return string.Empty;
                }
                DateTime local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(date.Value, DateTimeKind.Utc), portalSettings.TimeZone);
                return HttpUtility.HtmlEncode(match.Groups[3].Success ? local.ToString(match.Groups[3].Value) : local.ToShortDateString());
            });

            if (tokenOptions != null && tokenOptions.ReplaceDNNTokens)
            {
                html = TokenReplace.ReplaceDNNTokens(urlMeta.ModuleId, user, html);
            }
            return html;
        }

        private string GetArticleUrl(Article article)
        {
            int tabId = urlMeta.TabId;
            int moduleId = urlMeta.ModuleId;
            string openIn = moduleSettings.OpenLinksInPage;
            if (!string.IsNullOrEmpty(openIn) && openIn != "Current")
            {
                string[] parts = openIn.Split('-');
                int targetTab;
                int targetModule;
                if (parts.Length == 2 && int.TryParse(parts[0], out targetTab) && int.TryParse(parts[1], out targetModule))
                {
                    tabId = targetTab;
                    moduleId = targetModule;
                }
            }
            return LanraVexNewsLinkManager.CreateArticleLink(false, article.PortalID, article.ArticleID.ToString(CultureInfo.InvariantCulture), article.RecurringID,
                article.Title, article.TitleLink, article.DetailType, article.DetailTypeData, moduleId, tabId, socialQueryString, listFilter + (moduleSettings.OpenArticleLinkInListMode ? "&PublicOpenArticleModuleId=" + moduleId + (article.RecurringID.HasValue ? "&PublicOpenArticleRecurringEventID=" + article.RecurringID : string.Empty) : string.Empty), null, article.PortalID);
        }

        private string GetAuthorName(Article article)
        {
            if (!string.IsNullOrEmpty(article.AuthorAliasName))
            {
                return article.AuthorAliasName;
            }
            if (!article.UserID.HasValue)
            {
                return string.Empty;
            }
            string key = article.PortalID + "_" + article.UserID.Value;
            string name;
            if (!authorNames.TryGetValue(key, out name))
            {
                UserInfo author = new DotNetNuke.Entities.Users.UserController().GetUser(article.PortalID, article.UserID.Value);
                name = author == null || author.DisplayName == null ? string.Empty : author.DisplayName;
                authorNames[key] = name;
            }
            return name;
        }

        /// <summary>Keeps [IF:name]...[/IF:name] blocks (without the markers) when keep is set, else removes them.</summary>
        private static string KeepIf(string html, string name, bool keep)
        {
            if (keep)
            {
                StringHelpers.StringHelpers.RemoveOnlyTokens("[IF:" + name + "]", "[/IF:" + name + "]", ref html);
            }
            else
            {
                StringHelpers.StringHelpers.RemovePartTokens("[IF:" + name + "]", "[/IF:" + name + "]", ref html);
            }
            return html;
        }
    }
}
