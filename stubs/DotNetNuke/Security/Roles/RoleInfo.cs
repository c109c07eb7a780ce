// Stand-in for DNN's DotNetNuke.Security.Roles.RoleInfo: a role.
namespace DotNetNuke.Security.Roles
{
    public class RoleInfo
    {
        public string RoleName { get; set; }
    }
}
