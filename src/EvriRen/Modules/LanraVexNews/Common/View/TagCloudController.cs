using System;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Settings of a tag cloud module, whose links (TagIDQS) filter the list by tag: its module settings rows.</summary>
    public partial class TagCloudController
    {
        public TagCloudSettings GetTagCloudSettings(int portalId, int moduleId)
        {
            return new TagCloudSettings { EventsFilterType = new SettingsController().GetModuleSettings(null, moduleId).EventsFilterType };
        }
    }
}
