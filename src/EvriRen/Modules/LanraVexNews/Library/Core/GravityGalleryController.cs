using System.IO;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Images of the article galleries shown inside article text.
    /// </summary>
    public static class GravityGalleryController
    {
        private const string ThumbnailsFolderPrefix = "LanraVexNews/galleryimages/";

        /// <summary>
        /// URL of a gallery item's image (fileName, or thumbnailFileName when given; relative to the portal's home
        /// directory) at width x height: cropped for ResizeMethod.CROP, else fitted. The copy is made when missing and
        /// createIfMissing is set; the original's URL is returned for useOriginal, no size, or a missing copy or source.
        /// </summary>
        public static string GetGravityThumbnail(int galleryID, bool useOriginal, string fileName, string thumbnailFileName, string mediaType,
            ResizeMethod resizeMethod, int width, int height, string homeDirectory, string homeDirectoryMapPath, bool createIfMissing,
            string cropResizeMode, int jpegQuality, bool webp, int webpQuality)
        {
            string home = homeDirectory.TrimEnd('/') + "/";
            string image = NewsData.RelativeToHome(homeDirectory, string.IsNullOrEmpty(thumbnailFileName) ? fileName : thumbnailFileName);
            if (useOriginal || width < 1 || height < 1)
            {
                return home + image;
            }
            string folder = ThumbnailsFolderPrefix + galleryID + "/";
            bool proportional = resizeMethod != ResizeMethod.CROP;
            string resized = NewsData.ResizedImagePath(folder, width, height, proportional ? DNNStaticStrings.ProportionalResizeMode : string.Empty, 0, DNNStaticStrings.ArticleImagesFolderName, image);
            if (!File.Exists(Path.Combine(homeDirectoryMapPath, resized)))
            {
                if (!createIfMissing || !File.Exists(Path.Combine(homeDirectoryMapPath, image)))
                {
                    return home + image;
                }
                if (proportional)
                {
                    NewsData.ProportionalyResizeImage(homeDirectoryMapPath, homeDirectory, image, width, height, folder, 0, jpegQuality, DNNStaticStrings.ArticleImagesFolderName, webp, webpQuality);
                }
                else
                {
                    NewsData.SmartResizeAndCrop(homeDirectoryMapPath, homeDirectory, image, width, height, folder, 0, jpegQuality, DNNStaticStrings.ArticleImagesFolderName, cropResizeMode, webp, webpQuality);
                }
            }
            return home + resized;
        }
    }
}
