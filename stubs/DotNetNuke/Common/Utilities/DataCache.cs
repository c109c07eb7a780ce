// Stand-in for DNN's DotNetNuke.Common.Utilities.DataCache: the application cache (HttpRuntime.Cache, keys used as given).
using System.Web;

namespace DotNetNuke.Common.Utilities
{
    public static class DataCache
    {
        // null when nothing is cached under the key.
        public static object GetCache(string cacheKey)
        {
            return HttpRuntime.Cache[cacheKey];
        }
    }
}
