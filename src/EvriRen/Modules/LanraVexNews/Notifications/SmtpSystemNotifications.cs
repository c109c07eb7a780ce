using System;
using System.Data;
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

        /// <summary>Mails the comment (a row of CommentsDb.GetCommentById).</summary>
        public void SendMail(DataRow comment)
        {
            throw new NotImplementedException("Add a comment / reply");
        }
    }
}
