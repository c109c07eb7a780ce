// Stand-in for DNN's DotNetNuke.Services.FileSystem.FileExtensionWhitelist: a comma-separated list of file extensions.
using System;
using System.Linq;

namespace DotNetNuke.Services.FileSystem
{
    public class FileExtensionWhitelist
    {
        private readonly string[] extensions;

        public FileExtensionWhitelist(string extensionList)
        {
            extensions = extensionList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => "." + e.Trim().TrimStart('.').ToLowerInvariant()).ToArray();
        }

        // The extension, with or without its leading ".", is one of the list (case aside).
        public bool IsAllowedExtension(string extension)
        {
            return !string.IsNullOrEmpty(extension) && extensions.Contains("." + extension.TrimStart('.').ToLowerInvariant());
        }
    }
}
