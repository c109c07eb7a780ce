using System.Web.Script.Serialization;

namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>JSON for the page (the serializer the page uses to read it back).</summary>
    public static class JsonExtensionsWeb
    {
        public static string ToJson(this object value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }
    }
}
