using System.Web.UI;

namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>
    /// Registers the page's scripts (see ResourceManagerExtensions.RegisterScript). It is a
    /// System.Resources.ResourceManager so that the control can keep it in a field of that type.
    /// </summary>
    public class ResourceManager : System.Resources.ResourceManager
    {
        public ResourceManager(Page page)
        {
            Page = page;
        }

        public Page Page { get; private set; }
    }
}
