using System;
using System.Configuration;
using System.Data;
using System.Net.Configuration;
using System.Net.Mail;
using DotNetNuke.Entities.Portals;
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

        /// <summary>Mails the comment (a row of CommentsDb.GetCommentById); a message with its own subject, body and recipients (ContactAuthor) has none.</summary>
        public void SendMail(DataRow comment)
        {
            using (MailMessage mail = new MailMessage())
            using (SmtpClient client = new SmtpClient())
            {
                // Mono's SmtpClient does not take the delivery method and pickup folder from the configuration
                SmtpSection config = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                client.DeliveryMethod = config.DeliveryMethod;
                client.PickupDirectoryLocation = config.SpecifiedPickupDirectory.PickupDirectoryLocation;
                mail.To.Add(recipients);
                mail.Subject = subject;
                mail.Body = body;
                client.Send(mail);
            }
        }
    }
}
