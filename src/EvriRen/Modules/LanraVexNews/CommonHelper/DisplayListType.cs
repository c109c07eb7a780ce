namespace EvriRen.Modules.LanraVexNews.CommonHelper
{
    /// <summary>
    /// What a list shows. The callers name each kind in two ways (two versions of the code); the query-string value
    /// "View" carries the number (1 articles, 2 events).
    /// </summary>
    public enum DisplayListType
    {
        All = 0,
        ListAndEvent = 0,
        ArticlesOnly = 1,
        ListOnly = 1,
        EventInformation = 2,
        EventOnly = 2
    }
}
