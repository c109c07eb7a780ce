namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>Settings of the gallery shown with articles.</summary>
    public class GravityGallerySettings
    {
        public GalleryLightboxType GalleryLightbox { get; set; }
    }
}
