namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>The size and resizing of an image shown in article content.</summary>
    public class PictureData
    {
        public int width { get; set; }

        public int height { get; set; }

        public ResizeMethod resizeImages { get; set; } = ResizeMethod.CROP;
    }
}
