// Stand-in for DNN's DotNetNuke.Entities.Users.UserInfo: a user (or the anonymous visitor, UserID -1) with roles and profile.
using System.Collections.Generic;

namespace DotNetNuke.Entities.Users
{
    public class UserInfo
    {
        public UserInfo()
        {
            UserID = -1;
            Username = string.Empty;
            DisplayName = string.Empty;
            Email = string.Empty;
            Roles = new List<string>();
        }

        public int UserID { get; set; }

        public int PortalID { get; set; }

        public string Username { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string DisplayName { get; set; }

        public string Email { get; set; }

        public bool IsSuperUser { get; set; }

        // Names of the roles the user holds in the portal.
        internal List<string> Roles { get; set; }

        public UserProfile Profile
        {
            get { return new UserProfile(UserID, PortalID); }
        }

        public bool IsInRole(string role)
        {
            if (IsSuperUser || role == "All Users")
            {
                return true;
            }
            if (UserID == -1 && role == "Unauthenticated Users")
            {
                return true;
            }
            return Roles.Contains(role);
        }
    }
}
