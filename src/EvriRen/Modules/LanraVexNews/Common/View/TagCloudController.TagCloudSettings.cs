namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public partial class TagCloudController
    {
        /// <summary>What a tag cloud module lists.</summary>
        public class TagCloudSettings
        {
            public EventsFilterType EventsFilterType { get; set; }
        }
    }
}
