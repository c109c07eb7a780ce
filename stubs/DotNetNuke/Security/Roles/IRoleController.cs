// Stand-in for DNN's DotNetNuke.Security.Roles.IRoleController: the roles service.
using System.Collections.Generic;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Security.Roles
{
    public interface IRoleController
    {
        IList<UserInfo> GetUsersByRole(int portalId, string roleName);
    }
}
