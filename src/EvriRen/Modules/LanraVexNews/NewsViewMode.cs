namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>What the control shows: an article (ARTICLE is a second name of ArticleDetail) or a list.</summary>
    public enum NewsViewMode
    {
        Normal,
        List,
        ArticleDetail,
        /// <summary>
        /// Same value as ArticleDetail; ToString of that value can give either name.
        /// </summary>
        ARTICLE = ArticleDetail
    }
}
