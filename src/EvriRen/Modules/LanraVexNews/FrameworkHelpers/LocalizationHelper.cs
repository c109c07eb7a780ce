using System.IO;
using System.Web.Hosting;

namespace EvriRen.Modules.LanraVexNews.FrameworkHelpers
{
    public static class LocalizationHelper
    {
        /// <summary>
        /// The resource file to use: the file of the same name in the module's custom resource folder (a path of the
        /// site) when the setting names one and it holds that file, else the given file.
        /// </summary>
        public static string GetResxFile(string resxFile, string customResxFolder)
        {
            if (string.IsNullOrEmpty(customResxFolder))
            {
                return resxFile;
            }
            string custom = "/" + customResxFolder.Replace('\\', '/').Trim('~', '/') + "/" + Path.GetFileName(resxFile);
            string customFile = custom.EndsWith(".resx") ? custom : custom + (custom.EndsWith(".ascx") ? ".resx" : ".ascx.resx");
            return File.Exists(HostingEnvironment.MapPath(customFile)) ? custom : resxFile;
        }
    }
}
