namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Values of the module setting ArticleDisplayControl ("0": the module lists and opens its own articles).
    /// </summary>
    public static class ArticleDisplayControlOptions
    {
        /// <summary>The module is the archive/category control that opens single articles.</summary>
        public const string SingleArticle = "1";
    }
}
