using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.Common.View;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class Article
    {
        /// <summary>A category an article belongs to.</summary>
        public class Category
        {
            public int Id { get; set; }

            public string Name { get; set; }

            public string Image { get; set; }

            public int PortalID { get; set; }

            /// <summary>
            /// Replaces [token:SRC] with the URL of the category image (a file of the portal's home directory).
            /// </summary>
            public void ImageTokenReplace(ref string html, string token, int moduleId, Dictionary<int, SharingInfo> sharingInfoByPortal, string applicationPath)
            {
                if (!sharingInfoByPortal.ContainsKey(PortalID))
                {
                    sharingInfoByPortal.Add(PortalID, new SharingInfo(PortalID, applicationPath));
                }
                html = html.Replace("[" + token + ":SRC]", sharingInfoByPortal[PortalID].HomeDirectory + "/" + Image);
            }
        }
    }
}
