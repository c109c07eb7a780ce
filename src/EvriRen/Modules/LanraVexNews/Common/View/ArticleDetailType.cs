namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>How an article opens: its own details (Text) or an outside link (External).</summary>
    public enum ArticleDetailType
    {
        Text,
        External
    }
}
