namespace EvriRen.Modules.LanraVexNews.CommonHelper
{
    /// <summary>
    /// What a list shows. Each kind has two names, both in use; the query-string value
    /// "View" carries the number (1 articles, 2 events).
    /// </summary>
    public enum DisplayListType
    {
        /// <summary>
        /// Paired names share one value, so code cannot tell them apart.
        /// </summary>
        All = 0,
        ListAndEvent = 0,
        ArticlesOnly = 1,
        ListOnly = 1,
        EventInformation = 2,
        EventOnly = 2
    }
}
