using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    public static class ResourceManagerExtensions
    {
        /// <summary>Adds a script (by URL) to the head of the manager's page, once per page.</summary>
        public static void RegisterScript(this System.Resources.ResourceManager resourceManager, string url)
        {
            NewsUIHelper.RegisterScript(((ResourceManager)resourceManager).Page, url);
        }
    }
}
