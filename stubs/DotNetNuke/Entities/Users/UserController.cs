// Stand-in for DNN's DotNetNuke.Entities.Users.UserController: user lookups, password check and the signed-in user of the request.
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using DotNetNuke.Data;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Entities.Users
{
    public class UserController
    {
        private const string UserQuery = "SELECT * FROM [Users] WHERE ([PortalID] = @p0 OR [IsSuperUser] = 1) AND ";

        // null when the portal has no such user.
        public UserInfo GetUser(int portalId, int userId)
        {
            return FillUser(DataProvider.QueryRow(UserQuery + "[UserID] = @p1", portalId, userId), portalId);
        }

        public static UserInfo GetUserByName(int portalId, string username)
        {
            return FillUser(DataProvider.QueryRow(UserQuery + "[Username] = @p1", portalId, username), portalId);
        }

        // The user when username and password match, else null.
        public static UserInfo ValidateUser(int portalId, string username, string password)
        {
            DataRow row = DataProvider.QueryRow(UserQuery + "[Username] = @p1", portalId, username);
            // Passwords here are checked against a SHA-256 hex of salt + password read from the
            // Users table, while DNN checks them through its ASP.NET membership provider.
            if (row == null || HashPassword(row["PasswordSalt"].ToString(), password) != row["PasswordHash"].ToString())
            {
                return null;
            }
            return FillUser(row, portalId);
        }

        // The signed-in user of the request (forms authentication), or an anonymous UserInfo (UserID -1); kept in HttpContext.Items["UserInfo"] as DNN does.
        public static UserInfo GetCurrentUserInfo()
        {
            HttpContext context = HttpContext.Current;
            UserInfo user = context.Items["UserInfo"] as UserInfo;
            // This stub looks the user up on the first call in a request, while in DNN its
            // membership HTTP module fills Items["UserInfo"] before the page runs.
            if (user == null)
            {
                int portalId = PortalSettings.Current.PortalId;
                if (context.Request.IsAuthenticated)
                {
                    user = GetUserByName(portalId, context.User.Identity.Name);
                }
                if (user == null)
                {
                    user = new UserInfo();
                    user.PortalID = portalId;
                }
                context.Items["UserInfo"] = user;
            }
            return user;
        }

        internal static string HashPassword(string salt, string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password));
                StringBuilder hex = new StringBuilder();
                foreach (byte b in hash)
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }

        private static UserInfo FillUser(DataRow row, int portalId)
        {
            if (row == null)
            {
                return null;
            }
            UserInfo user = new UserInfo();
            user.UserID = Convert.ToInt32(row["UserID"]);
            user.PortalID = portalId;
            user.Username = row["Username"].ToString();
            user.FirstName = row["FirstName"].ToString();
            user.LastName = row["LastName"].ToString();
            user.DisplayName = row["DisplayName"].ToString();
            user.Email = row["Email"].ToString();
            user.IsSuperUser = Convert.ToBoolean(row["IsSuperUser"]);
            DataTable roles = DataProvider.Query(
                "SELECT r.[RoleName] FROM [UserRoles] ur JOIN [Roles] r ON r.[RoleID] = ur.[RoleID] WHERE ur.[UserID] = @p0 AND r.[PortalID] = @p1",
                user.UserID, portalId);
            foreach (DataRow role in roles.Rows)
            {
                user.Roles.Add(role["RoleName"].ToString());
            }
            return user;
        }
    }
}
