// Stand-in for DNN's DotNetNuke.Entities.Users.UserProfile: a user's profile properties (ProfilePropertyDefinition + UserProfile tables).
using DotNetNuke.Data;
using DotNetNuke.Entities.Profile;
using System.Data;

namespace DotNetNuke.Entities.Users
{
    public class UserProfile
    {
        private readonly int userId;
        private readonly int portalId;

        internal UserProfile(int userId, int portalId)
        {
            this.userId = userId;
            this.portalId = portalId;
        }

        // The portal's property of that name with this user's value; null when the portal defines no such property.
        public ProfilePropertyDefinition GetProperty(string propName)
        {
            DataRow row = DataProvider.QueryRow(
                "SELECT d.[PropertyName], up.[PropertyValue] FROM [ProfilePropertyDefinition] d " +
                "LEFT JOIN [UserProfile] up ON up.[PropertyDefinitionID] = d.[PropertyDefinitionID] AND up.[UserID] = @p0 " +
                "WHERE d.[PortalID] = @p1 AND d.[PropertyName] = @p2 COLLATE NOCASE",
                userId, portalId, propName);
            if (row == null)
            {
                return null;
            }
            ProfilePropertyDefinition property = new ProfilePropertyDefinition();
            property.PropertyValue = row["PropertyValue"] == System.DBNull.Value ? null : row["PropertyValue"].ToString();
            return property;
        }
    }
}
