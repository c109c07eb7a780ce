using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Notifications
{
    /// <summary>
    /// E-mail notification about an article's comment.
    /// </summary>
    public class SmtpSystemNotifications
    {
        private readonly PortalSettings portalSettings;
        private readonly SettingsController.NewsPortalSettings newsPortalSettings;
        private readonly SettingsController.NewsModuleSettings moduleSettings;
        private readonly Article article;
        private readonly NotificationType notificationType;
        private readonly int moduleID;
        private readonly int tabID;
        private readonly string subject;
        private readonly string body;
        private readonly bool toAuthorOnly;
        private readonly string recipients;

        /// <summary>subject, body and recipients null: the defaults of the notification type.</summary>
        public SmtpSystemNotifications(PortalSettings portalSettings, SettingsController.NewsPortalSettings newsPortalSettings, SettingsController.NewsModuleSettings moduleSettings, Article article, NotificationType notificationType, int moduleID, int tabID, string subject, string body, bool toAuthorOnly, string recipients)
        {
            this.portalSettings = portalSettings;
            this.newsPortalSettings = newsPortalSettings;
            this.moduleSettings = moduleSettings;
            this.article = article;
            this.notificationType = notificationType;
            this.moduleID = moduleID;
            this.tabID = tabID;
            this.subject = subject;
            this.body = body;
            this.toAuthorOnly = toAuthorOnly;
            this.recipients = recipients;
        }

        /// <summary>
        /// Mails the comment (a row of CommentsDb.GetCommentById) with the article's link through the site's mail settings;
        /// by default to the administrators and, for a comment to approve or toAuthorOnly, the article's author; a message
        /// with its own subject, body and recipients (ContactAuthor) has no comment.
        /// </summary>
        public void SendMail(DataRow comment)
        {
            List<UserInfo> users = new List<UserInfo>();
            // Administrators are left out when the mail is meant for the author only.
            if (!toAuthorOnly)
            {
                users.AddRange(RoleController.Instance.GetUsersByRole(portalSettings.PortalId, portalSettings.AdministratorRoleName));
            }
            // The author is added only for toAuthorOnly or CommentApproved, and only when the
            // article has a UserID.
            if ((toAuthorOnly || notificationType == NotificationType.CommentApproved) && article.UserID.HasValue)
            {
                users.Add(new UserController().GetUser(portalSettings.PortalId, article.UserID.Value));
            }
            // A given recipients string replaces the computed list entirely. Otherwise users
            // without an e-mail are skipped and duplicate addresses are sent once, joined with
            // commas.
            string to = recipients ?? string.Join(",", users.Where(user => user != null && !string.IsNullOrEmpty(user.Email)).Select(user => user.Email).Distinct());
            // With no address at all, nothing is sent and no error is raised.
            if (string.IsNullOrEmpty(to))
            {
                return;
            }
            using (MailMessage message = new MailMessage())
            {
                // To.Add accepts the comma-separated list as several addresses.
                message.To.Add(to);
                // Any notification type other than NewComment gets the approval wording.
                message.Subject = subject ?? (notificationType == NotificationType.NewComment ? "New comment on " : "A comment waits for approval on ") + article.Title;
                // ?? binds looser than +, so the whole concatenation is the default. The comment
                // row is read only when no body was given; the comment text is HTML-decoded
                // because the mail is plain text.
                message.Body = body ?? comment["AnonymName"] + ":\n" + HttpUtility.HtmlDecode(Convert.ToString(comment["Comment"])) + "\n\n"
                    + Globals.NavigateURL(tabID, string.Empty, "ArticlesID=" + article.ArticleID, "AID=" + moduleID);
                // Mono's SmtpClient does not take the delivery method and pickup folder from the configuration
                SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                using (SmtpClient client = new SmtpClient { DeliveryMethod = smtp.DeliveryMethod, PickupDirectoryLocation = smtp.SpecifiedPickupDirectory.PickupDirectoryLocation })
                {
                    client.Send(message);
                }
            }
        }
    }
}
