namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>How a list moves on: paging links, a "load more" button, or loading more while scrolling.</summary>
    public enum MainNewsPaginationType
    {
        Paged,
        LoadMore,
        InfiniteScroll
    }
}
