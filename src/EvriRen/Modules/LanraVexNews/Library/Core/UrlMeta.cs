namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>The page and module the links of a rendered list point to.</summary>
    public class UrlMeta
    {
        public UrlMeta(int tabId, int moduleId)
        {
            TabId = tabId;
            ModuleId = moduleId;
        }

        public int TabId { get; private set; }

        public int ModuleId { get; private set; }
    }
}
