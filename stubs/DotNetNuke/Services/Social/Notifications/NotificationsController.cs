// Stand-in for DNN's DotNetNuke.Services.Social.Notifications.NotificationsController: stores notifications in the Notifications table.
using System;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Data;
using DotNetNuke.Entities.Users;
using DotNetNuke.Framework;
using DotNetNuke.Security.Roles;

namespace DotNetNuke.Services.Social.Notifications
{
    /// <summary>
    /// Stores each notification as one Notifications row; unlike DNN, it does not validate
    /// recipients or create per-user message entries.
    /// </summary>
    public class NotificationsController : ServiceLocator<INotificationsController, NotificationsController>, INotificationsController
    {
        protected override Func<INotificationsController> GetFactory()
        {
            return () => new NotificationsController();
        }

        public void SendNotification(Notification notification, int portalId, IList<RoleInfo> roles, IList<UserInfo> users)
        {
            DataProvider.Execute(
                "INSERT INTO [Notifications] ([PortalID], [Subject], [Body], [Context], [SenderUserID], [ToRoles], [ToUserIDs], [CreatedOnDate]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                portalId, notification.Subject, notification.Body, notification.Context, notification.SenderUserID,
                roles == null ? null : string.Join(",", roles.Select(r => r.RoleName)), users == null ? null : string.Join(",", users.Select(u => u.UserID)), DateTime.UtcNow);
        }
    }
}
