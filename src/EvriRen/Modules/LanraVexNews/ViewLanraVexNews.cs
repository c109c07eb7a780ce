using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>
    /// Members of the view control that its other partial files call: search constants, the load-more list, opening an article.
    /// </summary>
    public partial class ViewLanraVexNews : NewsBase
    {
        // query-string key of the advanced custom-field search operator and its two values
        public const string URL_OPERATOR_ADV_CF = "cfoperator";
        public const string URL_OPERATOR_ADV_CF_AND = "and";
        public const string URL_OPERATOR_ADV_CF_OR = "or";

        // a filtered list (Event=<module id>) writes its item count into [REPLACE]
        private const string NewsUrlParameter = "Event";

        // ShrinkThumb / ShrinkMain switch the thumbnail and main image to proportional resizing
        private static readonly string CSS_Class_Thumb = DNNStaticStrings.ProportionalResizeMode;
        private static readonly string CSS_Class_Main = DNNStaticStrings.ProportionalResizeMode;

        private static Func<ArticleTitleSource, string> titleSelector;

        private int? publicRecurringID;

        /// <summary>The recurrence of the article to open is the one Page_Init found.</summary>
        private int? openArticleOptionalId
        {
            get { return publicRecurringID; }
        }

        /// <summary>Context.Items key (with the module id) under which the view leaves itself for the load-more service, which runs the page.</summary>
        internal const string ContextItemsKey = "LanraVexNewsView";

        /// <summary>The list this request rendered, for the load-more service: its HTML, empty when it lists nothing.</summary>
        internal string ListHtml
        {
            // A page size of 0 or less gives an empty list even when the literal still holds text.
            get { return GetPageSize() > 0 ? litListContent.Text : string.Empty; }
        }

        /// <summary>Items follow the rendered list: the page carries the load-more button.</summary>
        internal bool ListHasMore
        {
            // Only the visibility of the button markup tells the service that more items follow.
            get { return liDynamicScrollingMarkup.Visible; }
        }

        /// <summary>The load-more button Page_Load wrote for the items that follow the rendered list (its text counts them), empty after the last.</summary>
        internal string ListMoreMarkup
        {
            // A hidden button's text never reaches the service, so text left over from the last
            // page is ignored.
            get { return ListHasMore ? liDynamicScrollingMarkup.Text : string.Empty; }
        }

        /// <summary>The end of every list-cache key: what the cached list's header and editor links depend on besides the list (catid, cat_module, the user).</summary>
        private string ListCacheKeyScope
        {
            // A missing key adds nothing between the bars: catid=5, no cat_module, user 12 gives
            // "|5||12", the same as "cat_module=".
            get { return "|" + Request.QueryString["catid"] + "|" + Request.QueryString["cat_module"] + "|" + UserId; }
        }

        /// <summary>
        /// The registration form's script: OnPreRender writes the upload fields' part, then closes its block ("} var
        /// hfParenSelectedValue ...") before the cascading lists' part, so the block and the components object open here.
        /// </summary>
        protected string RegistrationCustomFieldsScript
        {
            // Null when there are no upload fields, so neither the block nor the components object
            // is opened. The "{" opened here is closed by OnPreRender's "} var ...", so both sides
            // must change together.
            get { return string.IsNullOrEmpty(includeRegistrationCusotmFieldsJS) ? null : "lanraVexnewsVar.components = {}; {" + includeRegistrationCusotmFieldsJS; }
        }

        /// <summary>Page_Init reads the request's query-string keys and bare flags ("&amp;SRC") from newsQueryStrings; the list shows the article of ArticlesID on top (OpenArticleLinkInListMode).</summary>
        protected override void OnInit(EventArgs e)
        {
            // The key carries the module id so that two views on one page don't overwrite each
            // other: module 412 gives "LanraVexNewsView412".
            Context.Items[ContextItemsKey + ModuleId] = this;
            // A bare flag such as "&SRC" has a null key and shows up only in GetValues(null),
            // which is null when there is no bare flag. For example "?ArticlesID=7&SRC" gives
            // ["ArticlesID", "SRC"].
            newsQueryStrings = Request.QueryString.AllKeys.Where(key => key != null).Concat(Request.QueryString.GetValues(null) ?? new string[0]).ToList();
            articlesIdQueryValue = Request.QueryString["ArticlesID"];
            // Page_Init runs inside base.OnInit (it raises Init), so the fields above must be set
            // first.
            base.OnInit(e);
        }

        /// <summary>The module whose filter (Event=) the list answers: the one named in the URL, else this one.</summary>
        private int GetFilterModuleID()
        {
            int filterModuleId;
            // A missing, non-numeric, zero or negative Event value falls back to this module.
            if (int.TryParse(Request.QueryString["Event"], out filterModuleId) && filterModuleId > 0)
            {
                return filterModuleId;
            }
            return ModuleId;
        }

        /// <summary>The page holds a form (the contact form) whose validators and scripts must be loaded.</summary>
        private bool GetCanManage()
        {
            return GetInitContactForm();
        }

        /// <summary>Renders the articles into the [ARTICLELIST] token of a template part.</summary>
        private string RenderArticleList(string html, List<Article> articles, string curHtml)
        {
            ArticleList articleList = CreateArticleList(html);
            StringBuilder sb = new StringBuilder();
            // With no articles the token is still replaced, by an empty string.
            if (articles != null)
            {
                int index = 0;
                foreach (Article art in articles)
                {
                    sb.Append(articleList.GetHTMLDisplayListBySettings(art, index, this.UserInfo, DefaultPage.Title, this.PortalSettings, false));
                    index++;
                }
            }
            // Every [ARTICLELIST] in the part gets the same rendered list.
            return curHtml.Replace("[ARTICLELIST]", sb.ToString());
        }

        /// <summary>The list renderer of the module's main list, for the given template.</summary>
        private ArticleList CreateArticleList(string template)
        {
            return new ArticleList(this.Request, this.PortalSettings, this.UserInfo, GetPortalSettings(), GetModuleSettings(), GetPermissions(), new UrlMeta(TabId, ModuleId), new RequestControlMeta(GetControlType(), TabId, ModuleId, GetModuleSettings().ShowAllCategories), GetModuleSettings().TokenAnalizerOptions(), GetListFilter(), _ControlPath, GetPageSize(), GetCurrentLocale(), GetSocialQueryString(), ControlResxFile, EventRegistrationResxFile, MainControlResxFile, CommentsResxFile, false, template);
        }

        /// <summary>Replaces the "showing from - to of total" tokens of the explorer-operations block.</summary>
        private string ExplorerReplaceShowingTokens(string htmlContent, List<Article> articles, string opsHtml)
        {
            int count = articles == null ? 0 : articles.Count;
            // Example: ItemsFrom 11 with 10 articles and 35 in all gives FROM 11, TO 20, TOTAL 35.
            // An empty list gives 0, 0 and the total.
            int from = listRange != null && count > 0 ? listRange.ItemsFrom : 0;
            // Without paging data the total is just the rendered count.
            int total = newsArticles != null ? newsArticles.AllItemsCountForPageing : count;
            return opsHtml.Replace(SupShowingTokens + "FROM]", from.ToString())
                .Replace(SupShowingTokens + "TO]", (count > 0 ? from + count - 1 : 0).ToString())
                .Replace(SupShowingTokens + "TOTAL]", total.ToString());
        }

        /// <summary>
        /// Opens one article: loads it, reads its detail template (the article's own theme when theme change is on and
        /// it has one, else the module's) and shows the article instead of the list.
        /// </summary>
        private void OpenArticle(int articleId, int? recurringId)
        {
            // On a failed load only the article panel is hidden; the list panel keeps its state.
            if (!EnsureArticleLoaded(articleId, recurringId))
            {
                pnlViewArticle.Visible = false;
                return;
            }
            isArticleLoaded = true;
            pnlListArticles.Visible = false;
            pnlViewArticle.Visible = true;
            SettingsController.NewsSettings settings = (SettingsController.NewsSettings)GetModuleSettings();
            Article article = GetCurrentArticle();
            // A DetailsTheme of "0" means the article has no theme of its own, e.g.
            // "Templates/<DetailsTemplate>/<DetailsTheme>" otherwise.
            string theme = settings.EnableThemeChange && article.DetailsTheme != "0"
                ? article.DetailsTemplate + "/" + article.DetailsTheme
                : settings.TemplatesFolderDetails + "/" + settings.ArticleDetailsTheme;
            // The template must be set before the contact check below, which searches it.
            SetArticleDetailTemplate(FileHelper.ReadFile(Server.MapPath(_ControlPath + "Templates/" + theme)));
            DefaultPage.Title = article.Title;
            EDNViewArticleID = article.ArticleID.ToString();
            ConfigureUserDashBoard(NewsViewMode.ArticleDetail);

            // an article with a gallery loads the lightbox of the gallery settings (as Page_Load does for a list with a gallery), which OnPreRender registers
            if (article.ArticleGalleryID.HasValue)
            {
                ListHelpers.GravityGallerySettings gallerySettings = null;
                edsCacheManager.GetGravityGallerySettingsFromCache(ref gallerySettings, settings.UseGalleryDefault, PortalId, ModuleId, article.ArticleGalleryID);
                // Exactly one of the two scripts loads: the lightbox when the gallery's type is
                // not ColorBox or on a mobile device, ColorBox otherwise.
                SetLoadLightBoxScripts(gallerySettings.GalleryLightbox != ListHelpers.GalleryLightboxType.ColorBox || GetIsMobileDevice());
                // Reads the flag set on the line above, so it must follow it.
                SetLoadColorBoxScripts(!GetLoadLightBoxScripts());
            }

            // the theme's [author:contact] link opens the contact form, which OnPreRender binds
            SetInitContactForm(settings.ShowAuthorsProfile && GetArticleDetailTemplate().Contains("[author:contact]"));
            LoadCommentsSection();
            // Only events with a type get the registration form.
            if (article.EventInfo != null && article.EventInfo.EventType.HasValue)
            {
                PrepareEventRegistrationForm();
            }
        }

        /// <summary>Renders the current article into a part of the article template.</summary>
        private string ReplaceArticleHtmlTokens(string template, string placeHolder)
        {
            // Link tokens are resolved in the template before the renderer sees it.
            ReplaceLinkTokens(ref template);
            // Wrapping the template in ItemStart/ItemEnd makes the list renderer treat it as a
            // single item at index 0.
            string html = CreateArticleList(ArticleList.ItemStart + template + ArticleList.ItemEnd).GetHTMLDisplayListBySettings(GetCurrentArticle(), 0, this.UserInfo, DefaultPage.Title, this.PortalSettings, false);
            // Author tokens exist only in the rendered html, so this step comes after rendering.
            ReplaceAuthorTokens(ref html);
            // the text of the [author:contact] link (ReplaceAuthorTokens removes it with the other [author:*] tokens when it shows no author)
            html = html.Replace("[author:contactlabel]", DotNetNuke.Services.Localization.Localization.GetString("ContactSubject", MainControlResxFile));
            if (html.Contains(BreadcrumbTokenStart))
            {
                ReplaceBreadCrumbTokens(ref html, GetCurrentArticle());
            }
            // the parts of the opened article, each from its template in the details theme folder
            string partsFolder = _ControlPath + "Templates/" + ((SettingsController.NewsSettings)GetModuleSettings()).TemplatesFolderDetails + "/";
            ReplaceGalleryTokens(GetCurrentArticle(), ref html, NewsViewMode.ARTICLE, string.Empty);
            if (html.Contains("[DOCUMENTS]"))
            {
                html = html.Replace("[DOCUMENTS]", BuildDocumentListHtml(GetCurrentArticle().ArticleID, null, partsFolder, "Documents.html", GetCurrentArticle().HasPermissions, false, string.Empty));
            }
            if (html.Contains("[RELATEDARTICLES]"))
            {
                html = html.Replace("[RELATEDARTICLES]", BuildRelatedArticlesHtml(GetCurrentArticle(), partsFolder, "RelatedArticles.html"));
            }
            if (html.Contains("[ARTICLELINKS]"))
            {
                html = html.Replace("[ARTICLELINKS]", RenderArticleLinks(GetCurrentArticle(), partsFolder, "ArticleLinks.html", false));
            }
            if (html.Contains("[ARTICLEVOTING]"))
            {
                // With voting off the token is removed instead of rendered.
                html = html.Replace("[ARTICLEVOTING]", ((SettingsController.NewsSettings)GetModuleSettings()).EnableArticleVoting
                    ? Voting.ArticleVotingHandler.ReplaceRatingTokens(FileHelper.ReadFile(Server.MapPath(partsFolder + "ArticleVoting.html")).Replace("[MODULEID]", ModuleId.ToString()), GetCurrentArticle().ArticleID)
                    : string.Empty);
            }
            if (html.Contains("[BODY]"))
            {
                // Registration is rendered only when [BODY] is present, and before that token is
                // removed below.
                if (GetCurrentArticle().EventInfo != null)
                {
                    RenderEventRegistration(GetCurrentArticle().ArticleID, GetCurrentArticle().RecurringID, ref html);
                }
                html = html.Replace("[BODY]", string.Empty);
            }
            return HandleSocialTokenizing(html, new List<Article> { GetCurrentArticle() }, html);
        }
    }
}
