namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Target kind of an article link: an external URL, a portal page, or another article.
    /// </summary>
    public enum LinkType
    {
        URL,
        Page,
        Document
    }
}
