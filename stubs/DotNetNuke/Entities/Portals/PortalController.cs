// Stand-in for DNN's DotNetNuke.Entities.Portals.PortalController: portal lookups.
using System;
using System.Data;
using DotNetNuke.Data;

namespace DotNetNuke.Entities.Portals
{
    public class PortalController
    {
        public PortalInfo GetPortal(int portalId)
        {
            // Queries the table on every call, where DNN caches portal records.
            DataRow row = DataProvider.QueryRow("SELECT * FROM [Portals] WHERE [PortalID] = @p0", portalId);
            if (row == null)
            {
                return null;
            }
            return new PortalInfo
            {
                PortalID = Convert.ToInt32(row["PortalID"]),
                PortalName = row["PortalName"].ToString(),
                HomeDirectory = row["HomeDirectory"].ToString(),
            };
        }
    }
}
