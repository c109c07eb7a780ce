using System.IO;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public static class FileHelper
    {
        /// <summary>The text of a file (a theme template), "" when the file does not exist.</summary>
        public static string ReadFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }
            return File.ReadAllText(path);
        }
    }
}
