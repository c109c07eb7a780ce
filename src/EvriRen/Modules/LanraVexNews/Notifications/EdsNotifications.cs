/*
 * Sends DNN social notifications about comments. Each public method chooses a subject and the
 * recipients (members of the portal's administrator role, or the article's author looked up by
 * user id) and passes them to Send. Send builds one Notification whose body is the HTML-encoded
 * comment followed by a link to the article, then hands it to DNN's NotificationsController. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Social.Notifications;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Notifications
{
    /// <summary>
    /// DNN notifications about comments and article approval.
    /// </summary>
    public static class EdsNotifications
    {
        /// <summary>Tells the administrators about a new (approved) comment.</summary>
        public static void SendNewCommentNotification(PortalSettings portalSettings, UserInfo sender, int articleID, string articleTitle, string comment, int commentID, string articleUrl, string articleImageUrl, string resourceFile)
        {
            // Recipients are whoever holds the portal's administrator role at the moment of the
            // call, so role changes apply at once.
            Send(portalSettings.PortalId, sender, "New comment on " + articleTitle, comment, commentID, articleUrl, RoleController.Instance.GetUsersByRole(portalSettings.PortalId, portalSettings.AdministratorRoleName));
        }

        /// <summary>Asks the administrators to approve a new comment.</summary>
        public static void SendApproveCommentNotification(PortalSettings portalSettings, UserInfo sender, int articleID, string articleTitle, string comment, int commentID, string articleUrl, string articleImageUrl, string resourceFile)
        {
            Send(portalSettings.PortalId, sender, "A comment on " + articleTitle + " waits for approval", comment, commentID, articleUrl, RoleController.Instance.GetUsersByRole(portalSettings.PortalId, portalSettings.AdministratorRoleName));
        }

        /// <summary>Tells the article's author about a new comment.</summary>
        public static void SendNewCommentNotificationToArticleAuthor(int portalID, UserInfo sender, int authorUserID, int articleID, string articleTitle, string comment, int commentID, string articleUrl, string articleImageUrl, string resourceFile)
        {
            // A one-item list. If GetUser finds no such author and yields null, Send drops that
            // entry and nobody is notified.
            Send(portalID, sender, "New comment on your article " + articleTitle, comment, commentID, articleUrl, new List<UserInfo> { new UserController().GetUser(portalID, authorUserID) });
        }

        private static void Send(int portalID, UserInfo sender, string subject, string comment, int commentID, string articleUrl, IList<UserInfo> users)
        {
            // The comment is encoded because the body is shown as HTML, so markup typed into a
            // comment shows as text. The URL goes in as given. For comment 42 the Context is
            // "Comment:42". The sender must not be null because its UserID is read.
            Notification notification = new Notification { Subject = subject, Body = HttpUtility.HtmlEncode(comment) + "<br /><a href=\"" + articleUrl + "\">" + articleUrl + "</a>", Context = "Comment:" + commentID, SenderUserID = sender.UserID };
            // Null users are filtered out here. Null is passed for the roles argument, so only the
            // listed users receive the notification.
            NotificationsController.Instance.SendNotification(notification, portalID, null, users.Where(user => user != null).ToList());
        }

        /// <summary>Tells the article's author and editors that the article was approved or unapproved.</summary>
        public static void SendNotificationAfterArticleApproveToggle(Page page, PortalSettings portalSettings, UserInfo sender, SettingsController.NewsPortalSettings newsPortalSettings, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int portalID, int tabID, int moduleID, int articleID, string resourceFile, string socialQueryString, bool useFriendlyUrls)
        {
            throw new NotImplementedException();
        }
    }
}
