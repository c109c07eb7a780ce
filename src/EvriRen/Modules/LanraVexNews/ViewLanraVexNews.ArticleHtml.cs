/*
 * Builds the HTML pieces of the article detail view: one section cut from the detail template, the
 * article's links, and the comments area. GenerateArticleHtml finds a placeholder section in the
 * template, records its bounds in the shared ContentStartIndex and ContentEndIndex fields and
 * hands the inner text to ReplaceArticleHtmlTokens. ReplaceLinkTokens fills the title, login and
 * register URL tokens from the current article, request and module settings. LoadCommentsSection
 * picks a comments provider from the CommentsSource setting: built-in comments (with templates,
 * paging, caching and captcha), Facebook, or Disqus; any other value leaves the comment controls
 * as they are.
 */
namespace EvriRen.Modules.LanraVexNews
{
    using Constants = EvriRen.Constants.Constants;
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using DotNetNuke;
    using DotNetNuke.Common;
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Entities;
    using DotNetNuke.Entities.Modules;
    using DotNetNuke.Entities.Profile;
    using DotNetNuke.Entities.Users;
    using DotNetNuke.Entities.Tabs;
    using DotNetNuke.Services.Localization;
    using EvriRen.Modules.LanraVexNews.Library.Core;
    using Newtonsoft.Json;
    using EvriRen.Modules.LanraVexNews.Library.Data;

    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Returns the template text between the opening and closing markers of the named
        /// placeholder, with its article tokens replaced, or an empty string when either marker is
        /// missing.
        /// </summary>
        protected string GenerateArticleHtml(string placeholder)
        {
            // The index found here is kept in the ContentStartIndex field, so other code that
            // reads it sees the bounds of the last section cut out; the template is fetched again
            // at each step.
            ContentStartIndex = this.GetArticleDetailTemplate().IndexOf(Constants.COL_START_PLACEHOLDER + placeholder + Constants.COL_END_PLACEHOLDER);
            if (ContentStartIndex == -1)
            {
                return string.Empty;
            }

            // The closing marker is searched for only after the opening one, starting
            // placeholder.Length + 2 characters past the start index, so the opening marker cannot
            // match as its own end.
            ContentEndIndex = this.GetArticleDetailTemplate().IndexOf(Constants.PLACEHOLDER_START + placeholder + Constants.COL_END_PLACEHOLDER, ContentStartIndex + placeholder.Length + 2);
            if (ContentEndIndex == -1)
            {
                return string.Empty;
            }

            // The inner text starts placeholder.Length + 2 characters past the start index and
            // runs up to the closing marker; for example, with placeholder "Body" (length 4) found
            // at 10 and the end at 40, the substring starts at 16 and is 24 characters long.
            string Template = this.GetArticleDetailTemplate().Substring(ContentStartIndex + placeholder.Length + 2, (ContentEndIndex - (ContentStartIndex + placeholder.Length + 2)));

            return ReplaceArticleHtmlTokens(Template, placeholder);
        }

        /// <summary>
        /// Replaces the title link, login URL and register URL tokens in place; each token is
        /// handled only if it occurs, and null or empty input is left unchanged.
        /// </summary>
        private void ReplaceLinkTokens(ref string html)
        {
            if (string.IsNullOrEmpty(html)) return;

            if (html.Contains(Constants.TOKEN_TITLE_LINK))
            {
                string qs = string.Empty;
                // Category and detail IDs are carried into the article link only in single-article
                // display mode or when the PassCategoryID setting is on.
                if (((SettingsController.NewsSettings)GetModuleSettings()).ArticleDisplayControl == ArticleDisplayControlOptions.SingleArticle || ((SettingsController.NewsSettings)GetModuleSettings()).PassCategoryID)
                {
                    // Both values must be present and catid must pass the primary-key check; catid
                    // goes into the link as it is, while did is URL-encoded.
                    if (StringHelpers.IsValidSqlPrimaryKey(Request.QueryString["catid"]) && Request.QueryString["did"] != null)
                    {
                        qs += "&catid=" + Request.QueryString["catid"] + "&did=" + HttpUtility.UrlEncode(Request.QueryString["did"]);
                    }
                }

                string qsUserId = string.Empty;
                // The author's ID is added as "u" only when the article has a user ID, the
                // UserIDInLink setting is on and no social query string is in use, so the two
                // never appear together.
                if (this.GetCurrentArticle().UserID != null && ((SettingsController.NewsSettings)GetModuleSettings()).UserIDInLink && string.IsNullOrEmpty(GetSocialQueryString()))
                {
                    qsUserId = "&u=" + this.GetCurrentArticle().UserID;
                }

                // The social query string and the user ID part are joined into one argument, and
                // the category part goes in separately.
                string articleLink = LanraVexNewsLinkManager.CreateArticleLink(GetUseFriendlyUrls(), 
                    base.PortalId, 
                    this.GetCurrentArticle().ArticleID.ToString(),
                    this.GetCurrentArticle().RecurringID,
                    this.GetCurrentArticle().Title,
                    this.GetCurrentArticle().TitleLink,
                    this.GetCurrentArticle().DetailType,
                    this.GetCurrentArticle().DetailTypeData,
                    base.ModuleId, base.TabId, 
                    GetSocialQueryString() + qsUserId, 
                    qs,
                    null,
                    this.GetCurrentArticle().PortalID);

                html = html.Replace(Constants.TOKEN_TITLE_LINK, articleLink);
            }

            if (html.Contains(Constants.TOKEN_LOGIN_URL))
            {
                html = html.Replace(Constants.TOKEN_LOGIN_URL, this.GetLoginUrl());
            }

            if (html.Contains(Constants.TOKEN_REGISTER_URL))
            {
                html = html.Replace(Constants.TOKEN_REGISTER_URL, this.GetRegisterUrl());
            }
        }

        /// <summary>
        /// The current raw URL is encoded and given to the login URL, so the login page can return
        /// to this same article.
        /// </summary>
        private string GetLoginUrl()
        {
            return Globals.LoginURL(HttpUtility.UrlEncode(Request.RawUrl), false);
        }

        /// <summary>
        /// Uses the same return URL approach as GetLoginUrl, passing Null.NullString as the second
        /// argument.
        /// </summary>
        private string GetRegisterUrl()
        {
            return Globals.RegisterURL(HttpUtility.UrlEncode(Request.RawUrl), Null.NullString);
        }

        /// <summary>
        /// Sets up the comments area for the provider named in the CommentsSource setting; only
        /// "WrittenInDNN", "Facebook" and "Disqus" are handled, and each branch depends on the
        /// module's AllowComments setting and, where enabled, the article's own AllowComments flag.
        /// </summary>
        private void LoadCommentsSection()
        {
            if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsSource == "WrittenInDNN")
            {
                // Reply links are offered only when threaded comments are on and the user may
                // comment.
                this.DisplayReplayTo = ((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments && this.GetPermissions().AllowToComment;

                this.lblAddCommentName.Text = Localization.GetString("AddCommentNameText", ControlResxFile);
                this.lblAddCommentNameError.Text = Localization.GetString("AddCommentNameError", ControlResxFile);
                this.lblAddCommentEmail.Text = Localization.GetString("AddCommentEmailText", ControlResxFile);
                this.lblAddCommentEmailError.Text = Localization.GetString("AddCommentEmailError", ControlResxFile);
                this.lblAddCommentEmailValid.Text = Localization.GetString("AddCommentEmailValid", ControlResxFile);
                this.lblAddComment.Text = Localization.GetString("AddCommentText", ControlResxFile);
                this.lblAddCommentError.Text = Localization.GetString("AddCommentError", ControlResxFile);
                this.lblCaptchaError.Text = Localization.GetString("CaptchaTextError", ControlResxFile);

                this.AddComment = Localization.GetString("AddComment", ControlResxFile);

                this.LoadMoreComments = Localization.GetString("LoadMoreComments", ControlResxFile);
                this.LoadMoreCommentsOverlay = Localization.GetString("Overlay", MainControlResxFile);
                this.CommentDeleteConfirm = Localization.GetString("DeleteComment", ControlResxFile);

                //ShowCommentsGDPRComplianceAgreementRules
                string showCommentsGDPRComplianceAgreementRules = Localization.GetString("ShowCommentsGDPRComplianceAgreementRules", ControlResxFile);
                
                //Tokens
                EvriRen.Modules.LanraVexNews.Tokens.TokenReplace.ReplaceDNNPrivacyPageUrlToken(ref showCommentsGDPRComplianceAgreementRules, base.PortalSettings);
                // The privacy and terms page URL tokens are replaced in the agreement text before
                // it is assigned to its label, so the label shows real links.
                EvriRen.Modules.LanraVexNews.Tokens.TokenReplace.ReplaceDNNTermsPageUrlToken(ref showCommentsGDPRComplianceAgreementRules, base.PortalSettings);
                
                //set to label control
                this.lblShowCommentsGDPRComplianceAgreementRules.Text = showCommentsGDPRComplianceAgreementRules;
                
                this.cbShowCommentsGDPRComplianceAgreementRules.Text = Localization.GetString("ShowCommentsGDPRComplianceAgreement", ControlResxFile);
                this.lblShowCommentsGDPRComplianceAgreementError.Text = Localization.GetString("ShowCommentsGDPRComplianceAgreementError", ControlResxFile);
                this.lbReplayToCommentloc = Localization.GetString("lbReplayToCommentloc", ControlResxFile);
                this.lbDeleteCommentLoc = Localization.GetString("lbDeleteCommentLoc", ControlResxFile);
                this.lbEditCommentLoc = Localization.GetString("lbEditCommentLoc", ControlResxFile);
                this.lbUpdateCommentLoc = Localization.GetString("lbUpdateCommentLoc", ControlResxFile);
                this.lbCancelUpdateCommentLoc = Localization.GetString("lbCancelUpdateCommentLoc", ControlResxFile);

                // bind becomes true only when the existing comments are to be shown, either open
                // for new comments or read-only because comments are closed.
                bool bind = false;

                if (((SettingsController.NewsSettings)GetModuleSettings()).AllowComments)
                {
                    this.pnlComments.Visible = true;
                    bind = true;
                    if (this.GetPermissions().AllowToComment)
                    {
                        if (((SettingsController.NewsSettings)GetModuleSettings()).AllowArticleComments)
                        {
                            // When the per-article setting is on and this article forbids
                            // comments, the shared permission object is changed to false, so the
                            // later AllowToComment check also hides the add form.
                            if (!this.GetCurrentArticle().AllowComments)
                            {
                                this.GetPermissions().AllowToComment = false;
                                this.pnlAddComments.Visible = false;
                            }
                        }
                    }
                    else
                    {
                        this.pnlAddComments.Visible = false;
                        this.pnlCommentInfo.Visible = true;
                        // check if user has not logged in
                        if(UserId != -1)
                        {
                            this.pnlCommentInfo.Controls.Add(new LiteralControl(Localization.GetString("CommentNotPermitted.Message", SharedResxFile)));
                        }
                        else
                        {
                            string messageToNonLoggedInUser = Localization.GetString("CommentNotPermittedNotLoggedInUserPart1.Message", SharedResxFile);
                            // An empty resource string adds nothing to the panel.
                            if (!string.IsNullOrEmpty(messageToNonLoggedInUser))
                            {
                                if (messageToNonLoggedInUser.Contains(Constants.TOKEN_LOGIN_URL))
                                {
                                    messageToNonLoggedInUser = messageToNonLoggedInUser.Replace(Constants.TOKEN_LOGIN_URL, this.GetLoginUrl());
                                }

                                if (messageToNonLoggedInUser.Contains(Constants.TOKEN_REGISTER_URL))
                                {
                                    messageToNonLoggedInUser = messageToNonLoggedInUser.Replace(Constants.TOKEN_REGISTER_URL, this.GetRegisterUrl());
                                }

                                this.pnlCommentInfo.Controls.Add(new LiteralControl(messageToNonLoggedInUser));
                            }
                        }
                    }

                    // check if user is permitted to comment an article
                    if (this.GetPermissions().AllowToComment)
                    {
                        this.pnlAddComments.Visible = true;

                        // For signed-in users, name and email are filled from their profile and
                        // the fields are hidden, so only anonymous visitors type them in and see
                        // the agreement row.
                        if (UserId != -1)
                        {
                            this.tbAddCommentName.Text = this.UserInfo.DisplayName;
                            this.tbAddCommentEmail.Text = this.UserInfo.Email;
                            this.tbAddCommentName.Visible = false;
                            this.lblAddCommentName.Visible = false;
                            this.tbAddCommentEmail.Visible = false;
                            this.lblAddCommentEmail.Visible = false;
                            this.pnlCommentsNameEmail.Visible = false;
                        }
                        else //not logged in
                        {
                            trShowCommentsGDPRComplianceAgreement.Visible = true;
                        }

                        // The validation script is built only on the first load, so on a postback
                        // includeCommentArticlesJS keeps whatever value it already has.
                        if (!IsPostBack)
                        {
                            // for comment validation scripts
                            includeCommentArticlesJS = @"<script type=""text/javascript"">
                                    window.onload = function ()
                                    {
                                        var fname1 = document.getElementById('" + this.tbAddCommentName.ClientID + @"'); 
		                                if (fname1 != null)
                                        {
                                            fname = '" + this.tbAddCommentName.ClientID + @"';
                                        }
		                                txtNewComment = '" + this.tbAddComment.ClientID + @"';
		                                this.validateform();
	                                }
                                    </script>
                                    ";
                        }
                    }
                }
                else if (((SettingsController.NewsSettings)GetModuleSettings()).ShowWrittenComments)
                {
                    // Comments are closed to new posts, but existing ones are still listed with a
                    // closed message.
                    this.pnlAddComments.Visible = false;
                    this.pnlComments.Visible = true;
                    bind = true;
                    this.pnlCommentInfo.Visible = true;

                    this.pnlCommentInfo.Controls.Add(new LiteralControl(Localization.GetString("CommentsClosed.Message", SharedResxFile)));
                }
                else
                {
                    this.pnlComments.Visible = false;
                    this.pnlAddComments.Visible = false;
                }

                if (bind)
                {
                    this.pnlReplayToComment.Visible = false;

                    var cacheKey = string.Empty;
                    string templateFilePath = string.Empty;
                    // With theme change enabled and an article theme other than "None", the
                    // comment template comes from the article's own template folder and comments
                    // theme; otherwise from the module's default details template folder.
                    if (((SettingsController.NewsSettings)GetModuleSettings()).EnableThemeChange && GetCurrentArticle().DetailsTheme != "None")
                    {
                        templateFilePath = Server.MapPath(base._ControlPath
                            + ((SettingsController.NewsSettings)GetModuleSettings()).TemplatesFolder
                            + "/" + GetCurrentArticle().DetailsTemplate
                            + "/" + GetCurrentArticle().CommentsTheme);
                    }
                    else
                    {
                        templateFilePath = Server.MapPath(base._ControlPath
                            + "Templates"
                            + "/" + ((SettingsController.NewsSettings)GetModuleSettings()).TemplatesFolderDetails
                            + "/" + ((SettingsController.NewsSettings)GetModuleSettings()).ArticleCommentsTemplate);
                    }

                    // A missing template file is skipped and read errors are ignored, so the item
                    // template keeps its earlier value; the reader is closed in either case.
                    if (File.Exists(templateFilePath))
                    {
                        StreamReader templateReader = new StreamReader(templateFilePath);
                        try
                        {
                            SetCommentItemTemplate(templateReader.ReadToEnd());
                        }
                        catch { }
                        finally
                        {
                            templateReader.Close();
                        }
                    }

                    DataSet comments = new DataSet();
                    int commentCount = 0;
                    // When paging is on, commentCount is the number of comments to load; with
                    // paging off it stays 0 and is passed to the data calls as 0.
                    if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize > 0) //load more comment
                    {
                        var postbackControl = ControlMethods.GetPostBackControl(this.Page);
                        // A click on the load-more button asks for one page more than the posted
                        // page number; for example, a page size of 10 and a posted value of "1"
                        // load 20 comments. The value is parsed with int.Parse, which throws if it
                        // is not a number.
                        if (postbackControl != null && postbackControl.ID == "lbLoadMoreComments")
                        {
                            var CommentsPage = Request.Form[this.hfCommentsPage.UniqueID].ToString();
                            commentCount = (int.Parse(CommentsPage) + 1) * ((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize;
                        }
                        else
                        {
                            // On other requests the hidden field's current value times the page
                            // size is used, so the number of loaded comments stays the same across
                            // postbacks.
                            commentCount = int.Parse(this.hfCommentsPage.Value) * ((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize;
                        }
                    }

                    // Only anonymous visitors use the cache; signed-in users always get fresh data
                    // from the database.
                    if (UserId == -1)
                    {
                        //Anonymous users
                        cacheKey = Constants.ModuleName + "-Article-" + base.PortalId + "Comments-" + this.GetCurrentArticle().ArticleID + "-" + base.ModuleId.ToString() + "-Key-" + commentCount;
                        // The key includes portal, article, module and commentCount, so each
                        // paging depth is cached separately.
                        comments = (DataSet)DataCache.GetCache(cacheKey);

                        if (comments == null)
                        {
                            // Threaded and flat comments are loaded by different data calls with
                            // the same arguments.
                            if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments)
                            {
                                comments = DataAccess.GetCommentsbyArticleID(base.PortalId, this.GetCurrentArticle().ArticleID,
                                    ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                            }
                            else
                            {
                                comments = DataAccess.GetComments(base.PortalId, this.GetCurrentArticle().ArticleID,
                                    ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                            }

                            // Whatever the query returns is stored under the key, and later
                            // anonymous requests with the same key read it back without a query.
                            edsCacheManager.SetCache(cacheKey, comments);
                        }

                    }
                    else
                    {
                        if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments)
                        {
                            comments = DataAccess.GetCommentsbyArticleID(base.PortalId, this.GetCurrentArticle().ArticleID,
                                ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                        }
                        else
                        {
                            comments = DataAccess.GetComments(base.PortalId, this.GetCurrentArticle().ArticleID,
                                ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                        }
                    }

                    // The heading is cleared when the first table is empty; otherwise the resource
                    // string is formatted with the row count as {0} and the article title as {1}.
                    if (comments.Tables[0] != null && comments.Tables[0].Rows.Count == 0)
                    {
                        numberOfCommentsHTML.Text = string.Empty;
                    }
                    else
                    {
                        string commentsLangStr = Localization.GetString("lblNumberOfComments", ControlResxFile);
                        // If the resource string cannot be found, no heading is shown.
                        if (commentsLangStr != null)
                        {
                            numberOfCommentsHTML.Text = "<h2 class=\"title\">" + string.Format(commentsLangStr, comments.Tables[0].Rows.Count.ToString(), this.GetCurrentArticle().Title) + "</h2>";
                        }
                        else
                        {
                            numberOfCommentsHTML.Text = string.Empty;
                        }
                    }

                    dlComments.DataSource = comments;
                    dlComments.DataBind();

                    // The load-more panel is shown only while fewer comments are loaded than exist
                    // in total.
                    if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize > 0) //load more comment
                    {
                        if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments)
                        {
                            if (comments.Tables[0] != null && comments.Tables[0].Rows.Count > 0)
                            {
                                // total comment
                                int totalParentComments = DataAccess.GetNumberOfParentCommentsByArticle(base.PortalId, this.GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals);
                                // The loaded parents are the rows whose IsParent column equals 1,
                                // compared with the total number of parent comments for the
                                // article.
                                int currentLoaded = comments.Tables[0].Select("IsParent = 1").Length;

                                if (comments.Tables[0] != null && currentLoaded < totalParentComments)
                                {
                                    pnlLoadMoreComment.Visible = true;
                                }
                                else
                                {
                                    pnlLoadMoreComment.Visible = false;
                                }
                            }
                        }
                        else
                        {
                            // For flat comments every loaded row is compared with the article's
                            // total comment count.
                            int totalComment = DataAccess.GetNumberOfCommentsByArticle(base.PortalId, this.GetCurrentArticle().ArticleID,
                                ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals);

                            if (comments.Tables[0] != null && comments.Tables[0].Rows.Count < totalComment)
                            {
                                pnlLoadMoreComment.Visible = true;
                            }
                            else
                            {
                                pnlLoadMoreComment.Visible = false;
                            }
                        }
                    }

                    //show captcha controls if captcha is enabled
                    if (((SettingsController.NewsSettings)GetModuleSettings()).EnableCAPTCHA && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSiteKey) && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSecretKey))
                    {
                        this.pnlCommentsCaptcha.Visible = true;
                    }
                }
            }
            else if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsSource == "Facebook")
            {
                // Facebook comments need module comments to be allowed, and, if per-article
                // control is on, the article must allow them too.
                if (((SettingsController.NewsSettings)GetModuleSettings()).AllowComments)
                    if (!((SettingsController.NewsSettings)GetModuleSettings()).AllowArticleComments || (((SettingsController.NewsSettings)GetModuleSettings()).AllowArticleComments && this.GetCurrentArticle().AllowComments))
                    {
                        socComments.Visible = true;
                        var commentsUrl = "";
                        // Builds a path of key=value/ pairs from the query string, leaving out
                        // tabid, mid, r, s and any key or value that fails the XSS check; since
                        // keys and values are URL-encoded, the slashes in the result are the
                        // separators.
                        for (var i = 0; i < Request.QueryString.Keys.Count; i++)
                        {
                            var item = Request.QueryString.Keys[i];
                            if (item != null && (item.ToLowerInvariant() != "tabid") && (item.ToLowerInvariant() != "mid") && (item.ToLowerInvariant() != "r") && (item.ToLowerInvariant() != "s") && !StringHelpers.IsXSSAttack(item))
                            {
                                var QS = Request.QueryString[item];
                                if (!StringHelpers.IsXSSAttack(QS))
                                    commentsUrl += Server.UrlEncode(item) + "=" + Server.UrlEncode(QS) + "/";
                            }
                        }

                        if (GetUseFriendlyUrls())
                        {
                            // For friendly URLs the trailing slash is removed and the remaining
                            // slashes become ampersands; for example, "id=5/page=2/" becomes
                            // "&id=5&page=2", which is added to the tab's Default.aspx URL before
                            // the friendly form is built.
                            if (!string.IsNullOrEmpty(commentsUrl))
                            {
                                commentsUrl = "&" + commentsUrl.Remove(commentsUrl.Length - 1);
                                commentsUrl = commentsUrl.Replace("/", "&");
                            }
                            commentsUrl = DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider.Instance().FriendlyUrl(new TabController().GetTab(this.TabId, this.PortalId, false), "~/Default.aspx?tabid=" + this.TabId.ToString() + commentsUrl, GetCurrentArticle().TitleLink + "/default.aspx");
                        }
                        else
                        {
                            // Without friendly URLs the path is split into key=value pieces that
                            // NavigateURL adds to the tab URL as extra parameters.
                            char[] separators = "/".ToCharArray();
                            var qsArr = commentsUrl.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                            commentsUrl = Globals.NavigateURL(this.TabId, "", qsArr);
                        }
                        // A FacebookID of "-" or blank is treated as unset; a set ID is used for
                        // the comments box and added as the fb:admins meta tag.
                        if ((((SettingsController.NewsSettings)GetModuleSettings()).FacebookID.Trim() != "-") && (!string.IsNullOrEmpty(((SettingsController.NewsSettings)GetModuleSettings()).FacebookID.Trim())))
                        {
                            socComments.Text = BuildFacebookCommentsHtml(((SettingsController.NewsSettings)GetModuleSettings()).FacebookID, commentsUrl, ((SettingsController.NewsSettings)GetModuleSettings()).FacebookNumOfComments, ((SettingsController.NewsSettings)GetModuleSettings()).FacebookColorScheme);
                            HtmlMeta facebookMeta = new HtmlMeta();
                            facebookMeta.Attributes.Add("property", "fb:admins");
                            facebookMeta.Content = ((SettingsController.NewsSettings)GetModuleSettings()).FacebookID;
                            DefaultPage.Header.Controls.Add(facebookMeta);
                        }
                        else
                        {
                            // Otherwise the FacebookUserID is used as fb:app_id, with the same "-"
                            // and blank checks; if both are unset, the comments control is visible
                            // but its text is not set.
                            if ((((SettingsController.NewsSettings)GetModuleSettings()).FacebookUserID.Trim() != "-") && (!string.IsNullOrEmpty(((SettingsController.NewsSettings)GetModuleSettings()).FacebookUserID.Trim())))
                            {
                                HtmlMeta facebookMeta = new HtmlMeta();
                                facebookMeta.Attributes.Add("property", "fb:app_id");
                                facebookMeta.Content = ((SettingsController.NewsSettings)GetModuleSettings()).FacebookUserID;
                                DefaultPage.Header.Controls.Add(facebookMeta);
                                socComments.Text = BuildFacebookCommentsHtml(((SettingsController.NewsSettings)GetModuleSettings()).FacebookUserID, commentsUrl, ((SettingsController.NewsSettings)GetModuleSettings()).FacebookNumOfComments, ((SettingsController.NewsSettings)GetModuleSettings()).FacebookColorScheme);
                            }
                        }
                    }
            }
            else if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsSource == "Disqus")
            {
                // Uses the same module and per-article comment conditions as the Facebook branch.
                if ((((SettingsController.NewsSettings)GetModuleSettings()).AllowComments) && ((!((SettingsController.NewsSettings)GetModuleSettings()).AllowArticleComments) || (((SettingsController.NewsSettings)GetModuleSettings()).AllowArticleComments && this.GetCurrentArticle().AllowComments)))
                {
                    socComments.Visible = true;

                    // Each article gets its own Disqus thread identifier of "article" plus the
                    // article ID, tied to the current absolute URL; the flag is 0 when
                    // DisqusOnline is on and 1 when it is off.
                    socComments.Text = BuildDisqusCommentsHtml("article" + this.GetCurrentArticle().ArticleID.ToString(), ((SettingsController.NewsSettings)GetModuleSettings()).DisqusID, Request.Url.AbsoluteUri, ((SettingsController.NewsSettings)GetModuleSettings()).DisqusOnline ? 0 :1,"" ,"");
                }
            }
        }
    }
}
