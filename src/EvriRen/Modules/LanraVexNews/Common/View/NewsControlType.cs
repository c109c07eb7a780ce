namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>
    /// Kind of view control: the plain list/article view (the default), the main control of a set of modules, or an
    /// archive (category) control (module setting ArticleDisplayControl other than "0").
    /// </summary>
    public enum NewsControlType
    {
        NormalView,
        MainControl,
        ArchiveControl
    }
}
