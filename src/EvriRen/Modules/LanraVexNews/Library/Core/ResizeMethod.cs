namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>How a gallery image is fitted to its size.</summary>
    public enum ResizeMethod
    {
        NONE,
        CROP
    }
}
