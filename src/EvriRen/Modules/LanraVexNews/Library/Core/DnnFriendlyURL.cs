namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>Query-string parts of the module's links.</summary>
    public static class DnnFriendlyURL
    {
        /// <summary>The query-string key of a link part: 20 = the author id, 21 = the author name.</summary>
        public static string Get(int part)
        {
            switch (part)
            {
                case 20:
                    return "AuthorIDQS=";
                case 21:
                    return "AuthorName=";
                default:
                    return string.Empty;
            }
        }

        /// <summary>The module filter of a link (Event=module id); defaultValue when the module is not known (not a number).</summary>
        public static string GetDefault(string moduleId, string defaultValue)
        {
            int id;
            return "Event=" + (int.TryParse(moduleId, out id) ? moduleId : defaultValue);
        }
    }
}
