using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>
    /// Where a portal's files are: its portal record and its home directory as a URL (e.g. /Portals/0). The portal
    /// is read when first asked for.
    /// </summary>
    public class SharingInfo
    {
        private readonly int portalId;
        private readonly string applicationPath;
        private PortalInfo portal;

        public SharingInfo(int portalId, string applicationPath)
        {
            this.portalId = portalId;
            this.applicationPath = applicationPath ?? string.Empty;
        }

        public PortalInfo portalInfo
        {
            get
            {
                if (portal == null)
                {
                    portal = new PortalController().GetPortal(portalId);
                }
                return portal;
            }
        }

        public string HomeDirectory
        {
            get { return applicationPath.TrimEnd('/') + "/" + portalInfo.HomeDirectory.Trim('/'); }
        }
    }
}
