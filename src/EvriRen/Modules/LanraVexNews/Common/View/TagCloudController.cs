using System;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Settings of a tag cloud module, whose links (TagIDQS) filter the list by tag.</summary>
    public partial class TagCloudController
    {
        public TagCloudSettings GetTagCloudSettings(int portalId, int moduleId)
        {
            throw new NotImplementedException("Filter by tag");
        }
    }
}
