/*
 * Handles adding, replying to, deleting, editing and voting on article comments in the news view
 * control. AddComment_Click checks the form and, when the captcha panel is shown, a reCAPTCHA
 * answer, then calls AddCommentProc. AddCommentProc strips tags, HTML-encodes and saves the
 * comment, decides from module settings and user permission whether it is published at once, posts
 * journal items and notifications, and rebinds the list from page one. DlComments_ItemCommand
 * sends each DataList row command to its branch by CommandName. Two hidden fields carry state
 * between postbacks: hfReplayToComment holds the comment being answered and hfCommentsPage holds
 * the current page of comments.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Net;

using System.Web.UI.WebControls;
using DotNetNuke.Services.Journal;
using DotNetNuke.Services.Localization;
using DotNetNuke.Framework;

using System.Web.UI;
using System.Web.UI.HtmlControls;

using EvriRen.Modules.LanraVexNews.Comments;
using EvriRen.Modules.LanraVexNews.Notifications;
using Newtonsoft.Json;
using EvriRen.Modules.LanraVexNews.ApiIntegration;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : Library.Core.NewsBase
    {
        #region Functions

        /// <summary>
        /// Saves one new comment and then refreshes the comment area. The steps run in order: save,
        /// recount, notify, clear the form, rebind. The form is cleared and the list rebound even
        /// when nothing was saved. The caller has already validated the form and the captcha.
        /// </summary>
        private void AddCommentProc()
        {
             // check if we should approve the comment or not
            bool toApprove = !Convert.ToBoolean(((SettingsController.NewsSettings)GetModuleSettings()).ApproveComments) || GetPermissions().ApproveComments;
            int repliedCommentId = -1;
            // toApprove is true when the module does not require approval or the user holds the
            // ApproveComments permission. For example, with approval required and no permission it
            // is false and the comment is held. For a top-level comment the hidden field is empty,
            // so TryParse fails and writes 0, and 0 rather than the initial -1 reaches
            // AddNewComment.
            int.TryParse(hfReplayToComment.Value, out repliedCommentId);

            // this regex remvoes all the tag from the text to eliminate potentional cross site script threat
            tbAddComment.Text = Regex.Replace(tbAddComment.Text, Localization.GetString("TAGSPATTERN", Localization.SharedResourceFile), String.Empty);
            // The tag-stripped text is written back into the text box above, so later reads of
            // tbAddComment.Text, such as the journal description, see the stripped but untrimmed
            // text.
            string comment = tbAddComment.Text.Trim();

            // Input that was only whitespace or only tags is empty after stripping and trimming.
            // It is neither stored nor notified, but the reset and rebind below still run.
            if (comment.Length > 0) 
            {
                // The returned id becomes the journal ContentItemId and is the key used to reload
                // the comment for SMTP mail. Only the comment body is HTML-encoded; the name and
                // email are passed as typed, and the approval flag decides visibility.
                int commentId = DataAccess.AddNewComment(GetCurrentArticle().ArticleID,
                    UserId,
                    tbAddCommentName.Text,
                    HttpUtility.HtmlEncode(comment),
                    DateTime.UtcNow, 0, 0, toApprove,
                    tbAddCommentEmail.Text, repliedCommentId, Request.UserHostAddress, PortalId);

                // The article's comment count is reloaded from the database only for a published
                // comment, so a held comment leaves the shown count unchanged.
                if (toApprove)
                {
                    GetCurrentArticle().NumberOfComments = DataAccess.GetnumberOfCommentsByArticle(GetCurrentArticle().ArticleID);                    
                }                

                if (toApprove)
                {
                    #region Journal and notifications of the new comment
                    // Any exception in the journal or notification steps is swallowed, so the
                    // saved comment stays saved whatever happens here.
                    try
                    {
                        // Journal entries are written only when the module enables them and the
                        // poster is logged in; anonymous users have UserId -1.
                        if (((SettingsController.NewsSettings)GetModuleSettings()).EnableJournalComment && UserId != -1)
                        {
                            // The item first targets the poster's own profile, with no social
                            // group.
                            var journalItem = new JournalItem() 
                            {
                                PortalId = PortalId,
                                ProfileId = UserId,
                                UserId = UserId,
                                ContentItemId = commentId,
                                Title = GetCurrentArticle().Title,
                                SocialGroupId = -1,
                                ItemData = new ItemData() 
                                {
                                    Title = GetCurrentArticle().Title,
                                    Url = Request.Url.AbsoluteUri,
                                    Description = HttpUtility.HtmlEncode(tbAddComment.Text)
                                }
                            };
                            journalItem.ItemData.Url = Request.Url.AbsoluteUri;                        
                            journalItem.DateCreated = DateTime.Now;
                            journalItem.JournalTypeId = 18;
                            journalItem.SecuritySet = "E";

                            // The first save publishes the item on the poster's profile.
                            ServiceLocator<IJournalController, JournalController>.Instance.SaveJournalItem(journalItem, TabId);

                            // if the comments is in a gallery then the comment will be added to the gallery (as the profile of the gallery)
                            int socialGroupId = 0;
                            // When the page carries a numeric gid query value, the same item is
                            // saved a second time with ProfileId -1 and that group id, so it also
                            // shows in the group. A gid that is not numeric fails TryParse and
                            // only the profile entry exists.
                            if (Request.QueryString["gid"] != null && int.TryParse(Request.QueryString["gid"], out socialGroupId))
                            {
                                journalItem.ProfileId = -1;
                                journalItem.SocialGroupId = socialGroupId;
                                ServiceLocator<IJournalController, JournalController>.Instance.SaveJournalItem(journalItem, TabId);
                            }
                        }

                        // DNN and Both send the platform notification, and SMTP and Both send
                        // email below, so Both sends both. The image URL is empty when the article
                        // has no image. Otherwise it is resolved against the request URL; for
                        // example, article 42 with image a.jpg becomes HomeDirectory +
                        // "LanraVexNews/42/a.jpg".
                        if (GetPortalSettings().NotificationProvider == NotificationProvider.DNN || GetPortalSettings().NotificationProvider== NotificationProvider.Both)
                        {
                                // send notification to admin and editors
                                EdsNotifications.SendNewCommentNotification(PortalSettings, UserInfo, GetCurrentArticle().ArticleID, GetCurrentArticle().Title, comment, commentId, Request.Url.AbsoluteUri, String.IsNullOrEmpty(GetCurrentArticle().ArticleImage) ? String.Empty : new Uri(Page.Request.Url, PortalSettings.HomeDirectory + "LanraVexNews/" + GetCurrentArticle().ArticleID.ToString() + "/" + GetCurrentArticle().ArticleImage).AbsoluteUri, SharedResxFile);   
                        }

                        if (GetPortalSettings().NotificationProvider== NotificationProvider.SMTP || GetPortalSettings().NotificationProvider== NotificationProvider.Both)
                        {
                                // send notification to admin and editors
                                var smtpNotif = new SmtpSystemNotifications(PortalSettings, GetPortalSettings(), GetModuleSettings(), GetCurrentArticle(), NotificationType.NewComment, ModuleId, TabId, null, null, false, null);
                                // The mail gets the comment as reloaded by its new id, not the
                                // local text.
                                smtpNotif.SendMail(CommentsDb.GetCommentById(commentId));                            
                        }

                        // The article author is told only when the portal setting is on and the
                        // article has an author id.
                        if (GetPortalSettings().ArticleAuthorCommentApproveConfirm)
                        {
                            if (GetCurrentArticle().UserID != null)
                            {
                                // send notification to the article author
                                EdsNotifications.SendNewCommentNotificationToArticleAuthor(PortalId, UserInfo, GetCurrentArticle().UserID.Value, GetCurrentArticle().ArticleID, GetCurrentArticle().Title, comment, commentId, Request.Url.AbsoluteUri, String.IsNullOrEmpty(GetCurrentArticle().ArticleImage) ? String.Empty : new Uri(Page.Request.Url, PortalSettings.HomeDirectory + "LanraVexNews/" + GetCurrentArticle().ArticleID.ToString() + "/" + GetCurrentArticle().ArticleImage).AbsoluteUri, SharedResxFile);
                            }
                        }
                    }
                    catch { }
                    #endregion
                }
                else
                {
                    #region Approve Comments
                    // A held comment sends approval-request notifications instead, chosen by the
                    // same provider rule. Failures are swallowed here too.
                    try
                    {
                        if (GetPortalSettings().NotificationProvider == NotificationProvider.DNN || GetPortalSettings().NotificationProvider == NotificationProvider.Both)
                        {
                                // send notification to admin and editors and the article author
                                EdsNotifications.SendApproveCommentNotification(PortalSettings, UserInfo, GetCurrentArticle().ArticleID, GetCurrentArticle().Title, comment, commentId, Request.Url.AbsoluteUri, String.IsNullOrEmpty(GetCurrentArticle().ArticleImage) ? String.Empty : new Uri(Page.Request.Url, PortalSettings.HomeDirectory + "LanraVexNews/" + GetCurrentArticle().ArticleID.ToString() + "/" + GetCurrentArticle().ArticleImage).AbsoluteUri, SharedResxFile);              
                        }

                        if (GetPortalSettings().NotificationProvider== NotificationProvider.SMTP || GetPortalSettings().NotificationProvider== NotificationProvider.Both)
                        {
                            // send notification to admin and editors and the article author
                            var smtpNotif = new SmtpSystemNotifications(PortalSettings, GetPortalSettings(), GetModuleSettings(), GetCurrentArticle(), NotificationType.CommentApproved, ModuleId, TabId, null, null, false, null);
                            smtpNotif.SendMail(CommentsDb.GetCommentById(commentId));                            
                        }
                    }
                    catch { }
                    
                    #endregion
                }

            }

            // The form and the reply target are reset after every submission, including an empty
            // one, so the next post starts fresh.
            tbAddComment.Text = "";
            tbAddCommentName.Text = "";
            tbAddCommentEmail.Text = "";
            hfReplayToComment.Value = "";
            cbShowCommentsGDPRComplianceAgreementRules.Checked = false;

            // bind
            int commentCount = 0;
            
            // The list is reloaded with commentCount 0. The delete branch instead passes page
            // times page size. Threaded mode uses GetCommentsbyArticleID and flat mode uses
            // GetComments.
            DataSet dsComments = new DataSet();
            if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments)
            {
                dsComments = DataAccess.GetCommentsbyArticleID(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
            }
            else
            {
                dsComments = DataAccess.GetComments(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
            }
            
            // The header is blank when no rows come back. Otherwise it formats the
            // SinglecommentsHTML resource with the row count and title inside h4 tags; for
            // example, 3 rows give {0} = 3. In threaded mode replies count as rows too.
            if (dsComments.Tables[0] != null && dsComments.Tables[0].Rows.Count == 0)
            {
                numberOfCommentsHTML.Text = string.Empty;
            }
            else
            {
                string commentsHTML = Localization.GetString("SinglecommentsHTML", this.ControlResxFile);
                if (commentsHTML != null)
                {
                    this.numberOfCommentsHTML.Text = "<h4>" + string.Format(commentsHTML, dsComments.Tables[0].Rows.Count.ToString(), GetCurrentArticle().Title) + "</h4>";
                }
                else
                {
                    numberOfCommentsHTML.Text = string.Empty;
                }
            }

            dlComments.DataSource = dsComments;
            dlComments.DataBind();

            // After a new comment the pager goes back to page 1 and the load-more link is hidden.
            hfCommentsPage.Value = "1";
            pnlLoadMoreComment.Visible = false;
            
            // The reply panel is reused as the message area. A held comment shows the waiting
            // message; a published one hides the panel, which also removes any reply prompt that
            // was still shown.
            if (!toApprove)
            {
                pnlReplayToComment.Visible = true;
                lblReplayToComment.Text = Localization.GetString("WaitingCommentMessage", this.ControlResxFile);
            }
            else
            {
                pnlReplayToComment.Visible = false;
                lblReplayToComment.Text = string.Empty;                
            }
        }

        #endregion



        #region Events

        /// <summary>
        /// Steps run in order: validate, check the captcha, save, clear the portal's news cache,
        /// then clear the reply target. Any failed check returns before anything is saved.
        /// </summary>
        protected void AddComment_Click(object sender, EventArgs e)
        {
            if (!IsCommentFormValid())
                return;
            //Cheching Captcha status with Api
            if(this.pnlCommentsCaptcha.Visible)
            {
                // The verify URL comes from the ReCaptchaVerifyUrl app setting. The secret is the
                // portal's stored reCAPTCHA key, decoded by DataAccess.DecodeData with fixed
                // parameters, and the response token is read from the hidden field filled on the
                // client. Both travel in the query string of a GET request.
                var urlString = System.Configuration.ConfigurationManager.AppSettings["ReCaptchaVerifyUrl"] + "?secret=" + DataAccess.DecodeData(GetPortalSettings().GoogleRecaptchaSecretKey, "<pass-phrase>", "<salt>", "<hash-algorithm>", 2, "<init-vector>", 128)
                                + @"&response=" + hfCommentsFormCaptchaResponse.Value;
                var webClient = new System.Net.WebClient();
                var json = webClient.DownloadString(urlString);
                // A reply whose Success is false shows the captcha error and stops before the
                // comment is saved.
                ReCaptchtaResponse reCaptchaResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ReCaptchtaResponse>(json);
                if(!reCaptchaResponse.Success)
                {
                    this.lblCaptchaError.Visible = true;
                    return;
                }                                     
            }
            #region Adding New comment
            // The portal-wide news cache is cleared so cached article data, including comment
            // counts, is rebuilt on the next read.
            AddCommentProc();
            edsCacheManager.ClearNewsCacheByPortal(PortalId);
            hfReplayToComment.Value = string.Empty;
            #endregion
        }

        /// <summary>
        /// Runs the button that was clicked in a comment row. Every branch but the voting ones
        /// reads a comment id from CommandArgument; the voting branches treat it as a row index.
        /// </summary>
        protected void DlComments_ItemCommand(object source, DataListCommandEventArgs e)
        {
            if (e.CommandName == "ReplayToComment")
            {
                // Storing the id in the hidden field keeps the reply target across postbacks until
                // AddCommentProc clears it. The prompt shows the author from SelectCommentAuthor;
                // Convert.ToInt32 throws if the argument is not numeric.
                hfReplayToComment.Value = e.CommandArgument.ToString();
                pnlReplayToComment.Visible = true;
                lblReplayToComment.Text = string.Format(Localization.GetString("ReplayToCommentMessage", this.ControlResxFile), DataAccess.SelectCommentAuthor(Convert.ToInt32(e.CommandArgument.ToString())));
            }
            else if (e.CommandName == "DeleteComment")
            {
                int commentId = 0;
                // A non-numeric argument fails TryParse and skips the delete.
                if (int.TryParse(e.CommandArgument.ToString(), out commentId))
                {
                    DataAccess.DeleteComment(commentId);

                    
                    int commentCount = 0;
                    // Keeps as many comments loaded as before the delete: page times page size.
                    // For example, page 2 with size 10 asks for 20. A page size of 0 leaves
                    // commentCount at 0.
                    if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize > 0) { commentCount = int.Parse(hfCommentsPage.Value) * ((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize; }

                    //bind
                    DataSet dsComments = new DataSet();
                    if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments)
                    {
                        dsComments = DataAccess.GetCommentsbyArticleID(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                    }
                    else
                    {
                        dsComments = DataAccess.GetComments(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                    }                    

                    if (dsComments.Tables[0] != null && dsComments.Tables[0].Rows.Count == 0)
                    {
                        this.numberOfCommentsHTML.Text = string.Empty;
                    }
                    else
                    {
                        string commentsHTML = Localization.GetString("SinglecommentsHTML", this.ControlResxFile);
                        if (commentsHTML != null)
                        {
                            this.numberOfCommentsHTML.Text = "<h4>"+ string.Format(commentsHTML, dsComments.Tables[0].Rows.Count.ToString(), GetCurrentArticle().Title) +"</h4>";
                        }
                        else
                        {
                            this.numberOfCommentsHTML.Text = string.Empty;
                        }
                    }
                    dlComments.DataSource = dsComments;
                    dlComments.DataBind();

                    if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize > 0)
                    {
                        if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments)
                        {
                            if (dsComments.Tables[0] != null && dsComments.Tables[0].Rows.Count > 0)
                            {

                                // In threaded mode only top-level comments page, so the load-more
                                // link shows while fewer parent rows, those with ParentId IS NULL,
                                // are loaded than exist. For example, 10 loaded of 12 shows it.
                                // When no rows came back the panel is left as it was.
                                int totalParentComments = DataAccess.GetNumberOfParentCommentsByArticle(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals);

                                int loadedParentComments = dsComments.Tables[0].Select("ParentId IS NULL").Length;                                

                                if (dsComments.Tables[0] != null && loadedParentComments < totalParentComments)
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
                            // In flat mode every comment pages, so all loaded rows are compared
                            // with the article's total comments.
                            int totalComments = DataAccess.GetNumberOfCommentsByArticle(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals);

                            if (dsComments.Tables[0] != null && dsComments.Tables[0].Rows.Count < totalComments)
                            {
                                pnlLoadMoreComment.Visible = true;
                            }
                            else
                            {
                                pnlLoadMoreComment.Visible = false;
                            }
                        }
                    }

                    // The portal-wide cache is cleared so counts and lists reflect the deletion.
                    edsCacheManager.ClearNewsCacheByPortal(PortalId);
                }
            }
            else if (e.CommandName == "EditComment")
            {
                int commentId = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out commentId))
                {
                    // The edit panel is looked up in the row that raised the command, via
                    // ItemIndex, and shown for inline editing.
                    Panel pnlEditComment = (Panel)dlComments.Items[e.Item.ItemIndex].FindControl("pnlEditComment");
                    if(pnlEditComment != null)
                    {
                        pnlEditComment.Visible = true;
                    }
                    pnlEditComment.Dispose();
                }
            }
            else if (e.CommandName == "CancelEditComment")
            {
                int commentId = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out commentId))
                {
                    // Cancel hides that row's edit panel without saving anything.
                    Panel pnlEditComment = (Panel)dlComments.Items[e.Item.ItemIndex].FindControl("pnlEditComment");
                    if (pnlEditComment != null)
                    {
                        pnlEditComment.Visible = false;
                    }
                    pnlEditComment.Dispose();
                }
            }
            else if (e.CommandName == "UpdateEditComment")
            {
                int commentId = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out commentId))
                {
                    TextBox txtEditComment = (TextBox)dlComments.Items[e.Item.ItemIndex].FindControl("txtEditComment");
                    if (txtEditComment != null)
                    {
                        // Edited text gets the same tag stripping, trimming and HTML encoding as a
                        // new comment. An empty result skips the update, but the panel is still
                        // hidden and the cache cleared below.
                        string comment = Regex.Replace(txtEditComment.Text, Localization.GetString("TAGSPATTERN", Localization.SharedResourceFile), String.Empty).Trim();
                        if (comment.Length > 0)
                        {
                            DataAccess.UpdateComment(commentId, HttpUtility.HtmlEncode(comment));

                            int commentCount = 0;

                            if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize > 0) 
                            {
                                // The number of comments to reload depends on which control posted
                                // back. From lbLoadMoreComments the posted page value plus one
                                // page is used; for example, posted "2" with size 5 gives 15.
                                // Otherwise the current page times page size is used.
                                Control postBackControl = ControlMethods.GetPostBackControl(Page);
                                if (postBackControl != null && postBackControl.ID == "lbLoadMoreComments")
                                {
                                    string pageIndex = Request.Form[hfCommentsPage.UniqueID].ToString();
                                    commentCount = (int.Parse(pageIndex) + 1) * ((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize;
                                }
                                else
                                {
                                    commentCount = int.Parse(hfCommentsPage.Value) * ((SettingsController.NewsSettings)GetModuleSettings()).CommentsPageSize;
                                }
                            }
                            // re bind comments
                            if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments)
                            {
                                // The list is rebound straight from the query, without recomputing
                                // the header or the load-more link.
                                dlComments.DataSource = DataAccess.GetCommentsbyArticleID(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                            }
                            else
                            {
                                dlComments.DataSource = DataAccess.GetComments(PortalId, GetCurrentArticle().ArticleID, ((SettingsController.NewsSettings)GetModuleSettings()).ShowCommentsFromAllPortals, ((SettingsController.NewsSettings)GetModuleSettings()).CommentsSortingOrder, commentCount);
                            }
                            
                            dlComments.DataBind();
                        }
                    }

                    // After the update the row at the same index of the rebound list has its edit
                    // panel hidden.
                    Panel pnlEditComment = (Panel)dlComments.Items[e.Item.ItemIndex].FindControl("pnlEditComment");
                    if (pnlEditComment != null)
                    {
                        pnlEditComment.Visible = false;
                    }
                    pnlEditComment.Dispose();

                    // Only this article's comment cache is cleared, not the portal-wide cache used
                    // for adds and deletes.
                    edsCacheManager.ClearNewsArticleCommentCacheByArticleID(PortalId, GetCurrentArticle().ArticleID);
                }
            }
            else if (e.CommandName == "CommentVotesUp")
            {
                int commentId = 0;
                // CommandArgument is the row index here, and the real comment id is read from the
                // row's hfCommentId hidden field.
                HiddenField hfCommentId = (HiddenField)dlComments.Items[Convert.ToInt32(e.CommandArgument)].FindControl("hfCommentId");
                if (hfCommentId != null)
                {
                    // The session key is the comment id alone and is shared by up and down votes,
                    // so each session votes once per comment. For example, after an up vote on
                    // comment 7, a down vote on 7 in the same session is ignored.
                    if (int.TryParse(hfCommentId.Value, out commentId) && (Session[commentId.ToString()] as string) != "True")
                    {
                        Session[commentId.ToString()] = "True"; // this session is to check if the user already voted he should not be able to vote again
                        // AddCommentVote returns the new up-vote total, which is written into the
                        // row's label without a full rebind.
                        int votes = DataAccess.AddCommentVote(commentId, true);
                        Label lblCommentVotesUp = (Label)dlComments.Items[Convert.ToInt32(e.CommandArgument)].FindControl("lblCommentVotesUp");
                        if (lblCommentVotesUp != null)
                        {
                            lblCommentVotesUp.Text = votes.ToString();
                        }
                        lblCommentVotesUp.Dispose();

                        // The article's comment cache is cleared so the new vote total is read
                        // again.
                        edsCacheManager.ClearNewsArticleCommentCacheByArticleID(PortalId, GetCurrentArticle().ArticleID);
                    }
                }
            }
            else if (e.CommandName == "CommentVotesDown")
            {
                int commentId = 0;
                HiddenField hfCommentId = (HiddenField)dlComments.Items[Convert.ToInt32(e.CommandArgument)].FindControl("hfCommentId");
                if (hfCommentId != null)
                {
                    // The same session key as for up votes, so a comment already voted up cannot
                    // then be voted down in this session.
                    if (int.TryParse(hfCommentId.Value, out commentId) && (Session[commentId.ToString()] as string) != "True")
                    {
                        Session[commentId.ToString()] = "True"; // this session is to check if the user already voted he should not be able to vote again
                        // The returned down-vote total is shown directly in the row's label.
                        int votes = DataAccess.AddCommentVote(commentId, false);
                        Label lblCommentVotesDown = (Label)dlComments.Items[Convert.ToInt32(e.CommandArgument)].FindControl("lblCommentVotesDown");
                        if (lblCommentVotesDown != null)
                        {
                            lblCommentVotesDown.Text = votes.ToString();
                        }
                        lblCommentVotesDown.Dispose();
                        
                        edsCacheManager.ClearNewsArticleCommentCacheByArticleID(PortalId, GetCurrentArticle().ArticleID);
                    }
                }
            }
        }

        #endregion
    }
}
