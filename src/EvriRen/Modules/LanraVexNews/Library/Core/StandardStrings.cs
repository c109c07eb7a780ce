namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Fixed English text; it is not read from a resource file.
    /// </summary>
    public static class StandardStrings
    {
        /// <summary>Shown as the author when the article's author is not known.</summary>
        public const string UnknownPerson = "Unknown";
    }
}
