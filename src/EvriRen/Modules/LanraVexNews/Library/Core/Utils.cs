using DotNetNuke.Entities.Modules;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public static class Utils
    {
        /// <summary>A text of the control's own resource file (its LocalResourceFile).</summary>
        public static string GetLocalizedResource(PortalModuleBase control, string key)
        {
            // The key is looked up in the given control's resource file, so one key can give
            // different texts in different controls.
            return DotNetNuke.Services.Localization.Localization.GetString(key, control.LocalResourceFile);
        }
    }
}
