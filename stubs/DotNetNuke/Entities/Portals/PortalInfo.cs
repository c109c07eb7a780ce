// Stand-in for DNN's DotNetNuke.Entities.Portals.PortalInfo: a portal's record and where its files are.
using System.Web.Hosting;

namespace DotNetNuke.Entities.Portals
{
    public class PortalInfo
    {
        public int PortalID { get; set; }

        public string PortalName { get; set; }

        // The portal's folder relative to the site, e.g. "Portals/0/".
        public string HomeDirectory { get; set; }

        // The portal's folder on disk, ending with a separator.
        public string HomeDirectoryMapPath
        {
            get { return HostingEnvironment.MapPath("~/" + HomeDirectory.TrimStart('/')); }
        }
    }
}
