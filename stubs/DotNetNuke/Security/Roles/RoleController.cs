// Stand-in for DNN's DotNetNuke.Security.Roles.RoleController: the users of a role (Roles, UserRoles).
using System;
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Data;
using DotNetNuke.Entities.Users;
using DotNetNuke.Framework;

namespace DotNetNuke.Security.Roles
{
    public class RoleController : ServiceLocator<IRoleController, RoleController>, IRoleController
    {
        protected override Func<IRoleController> GetFactory()
        {
            return () => new RoleController();
        }

        public IList<UserInfo> GetUsersByRole(int portalId, string roleName)
        {
            List<UserInfo> users = new List<UserInfo>();
            foreach (DataRow row in DataProvider.Query("SELECT ur.[UserID] FROM [UserRoles] ur INNER JOIN [Roles] r ON r.[RoleID] = ur.[RoleID] WHERE r.[PortalID] = @p0 AND r.[RoleName] = @p1", portalId, roleName).Rows)
            {
                users.Add(new UserController().GetUser(portalId, Convert.ToInt32(row["UserID"])));
            }
            return users;
        }
    }
}
