namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>The lightbox script that shows gallery images.</summary>
    public enum GalleryLightboxType
    {
        PrettyPhoto,
        BlueSlideShow,
        ColorBox
    }
}
