using System;
using System.Web.UI;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Notifications
{
    /// <summary>
    /// DNN notifications about comments and article approval.
    /// </summary>
    public static class EdsNotifications
    {
        private const string CommentJob = "Add a comment / reply";

        /// <summary>Tells the admins and editors about a new (approved) comment.</summary>
        public static void SendNewCommentNotification(PortalSettings portalSettings, UserInfo sender, int articleID, string articleTitle, string comment, int commentID, string articleUrl, string articleImageUrl, string resourceFile)
        {
            throw new NotImplementedException(CommentJob);
        }

        /// <summary>Asks the admins, editors and the article's author to approve a new comment.</summary>
        public static void SendApproveCommentNotification(PortalSettings portalSettings, UserInfo sender, int articleID, string articleTitle, string comment, int commentID, string articleUrl, string articleImageUrl, string resourceFile)
        {
            throw new NotImplementedException(CommentJob);
        }

        public static void SendNewCommentNotificationToArticleAuthor(int portalID, UserInfo sender, int authorUserID, int articleID, string articleTitle, string comment, int commentID, string articleUrl, string articleImageUrl, string resourceFile)
        {
            throw new NotImplementedException(CommentJob);
        }

        /// <summary>Tells the article's author and editors that the article was approved or unapproved.</summary>
        public static void SendNotificationAfterArticleApproveToggle(Page page, PortalSettings portalSettings, UserInfo sender, SettingsController.NewsPortalSettings newsPortalSettings, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int portalID, int tabID, int moduleID, int articleID, string resourceFile, string socialQueryString, bool useFriendlyUrls)
        {
            throw new NotImplementedException("Editor/admin toolbar");
        }
    }
}
