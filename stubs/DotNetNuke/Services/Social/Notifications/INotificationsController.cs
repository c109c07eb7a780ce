// Stand-in for DNN's DotNetNuke.Services.Social.Notifications.INotificationsController: the notifications service.
using System.Collections.Generic;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;

namespace DotNetNuke.Services.Social.Notifications
{
    /// <summary>
    /// The notifications service, with only SendNotification of DNN's many members.
    /// </summary>
    public interface INotificationsController
    {
        void SendNotification(Notification notification, int portalId, IList<RoleInfo> roles, IList<UserInfo> users);
    }
}
