/*
 * Writes resized copies of portal images with System.Drawing. Both resize methods resolve the
 * image with RelativeToHome and compute source and target rectangles. They draw through Draw and
 * write through Save, naming the copy with ResizedImagePath. GravityGalleryController builds the
 * same name to find an existing copy, so the naming parts must stay in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Resized copies of portal images. A copy of image (a path in the portal's home directory) at width x height is
    /// written to [home]/[folder]/[width][height][DNNStaticStrings.ProportionalResizeMode when proportional][module id][folderName][image].
    /// WebP output is not available (System.Drawing cannot encode it): the copy keeps the image's own format.
    /// </summary>
    public static class NewsData
    {
        /// <summary>Resizes the image to fit in width x height, keeping its proportions (it is never enlarged).</summary>
        public static void ProportionalyResizeImage(string homeDirectoryMapPath, string homeDirectory, string imagePath, int width, int height,
            string folder, int moduleId, int jpegQuality, string folderName, bool webp, int webpQuality)
        {
            string relativeImage = RelativeToHome(homeDirectory, imagePath);
            using (Image source = Image.FromFile(Path.Combine(homeDirectoryMapPath, relativeImage)))
            {
                // The scale is the smaller of the two ratios, capped at 1. For example, 1600x900
                // into 400x300 gives min(0.25, 0.333) = 0.25, which is 400x225.
                double scale = Math.Min(1.0, Math.Min((double)width / source.Width, (double)height / source.Height));
                // Max(1, ...) keeps a very thin image from rounding to a zero-pixel side, which
                // Bitmap rejects.
                int targetWidth = Math.Max(1, (int)Math.Round(source.Width * scale));
                int targetHeight = Math.Max(1, (int)Math.Round(source.Height * scale));
                using (Bitmap target = new Bitmap(targetWidth, targetHeight))
                {
                    Draw(source, target, new Rectangle(0, 0, targetWidth, targetHeight), new Rectangle(0, 0, source.Width, source.Height));
                    // The name carries the requested size, not the actual 400x225, so a lookup by
                    // requested size finds it.
                    Save(target, Path.Combine(homeDirectoryMapPath, ResizedImagePath(folder, width, height, DNNStaticStrings.ProportionalResizeMode, moduleId, folderName, relativeImage)), jpegQuality);
                }
            }
        }

        /// <summary>
        /// Resizes the image to cover width x height and crops what is over; cropMode says which part is kept
        /// ("top", "bottom", "left", "right", else the centre).
        /// </summary>
        public static void SmartResizeAndCrop(string homeDirectoryMapPath, string homeDirectory, string imagePath, int width, int height,
            string folder, int moduleId, int jpegQuality, string folderName, string cropMode, bool webp, int webpQuality)
        {
            string relativeImage = RelativeToHome(homeDirectory, imagePath);
            using (Image source = Image.FromFile(Path.Combine(homeDirectoryMapPath, relativeImage)))
            {
                // The larger ratio makes the image cover the target, and the crop is the source
                // area mapped onto it. For example, 1600x900 to 400x400 gives scale 0.444, crop
                // 900x900, x = 350 and y = 0.
                double scale = Math.Max((double)width / source.Width, (double)height / source.Height);
                int cropWidth = Math.Min(source.Width, (int)Math.Round(width / scale));
                int cropHeight = Math.Min(source.Height, (int)Math.Round(height / scale));
                int x = (source.Width - cropWidth) / 2;
                int y = (source.Height - cropHeight) / 2;
                // A null or unknown mode keeps the centred crop. Top and bottom move only y, and
                // left and right move only x, so on the axis with no overhang they change nothing.
                switch ((cropMode ?? string.Empty).ToLowerInvariant())
                {
                    case "top":
                        y = 0;
                        break;
                    case "bottom":
                        y = source.Height - cropHeight;
                        break;
                    case "left":
                        x = 0;
                        break;
                    case "right":
                        x = source.Width - cropWidth;
                        break;
                }
                // Unlike the proportional copy, this one is always exactly width x height, and its
                // name has no proportional suffix.
                using (Bitmap target = new Bitmap(width, height))
                {
                    Draw(source, target, new Rectangle(0, 0, width, height), new Rectangle(x, y, cropWidth, cropHeight));
                    Save(target, Path.Combine(homeDirectoryMapPath, ResizedImagePath(folder, width, height, string.Empty, moduleId, folderName, relativeImage)), jpegQuality);
                }
            }
        }

        /// <summary>Where a resized copy is written, relative to the portal's home directory.</summary>
        internal static string ResizedImagePath(string folder, int width, int height, string resizeSuffix, int moduleId, string folderName, string relativeImage)
        {
            // The parts are joined without separators. For example, folder "thumbs/", 200x150, no
            // suffix, module 0, folder name "img/" and image "a/b.jpg" give
            // "thumbs/2001500img/a/b.jpg".
            return folder.Trim('/') + "/" + width + height + resizeSuffix + moduleId + folderName + relativeImage;
        }

        /// <summary>The image path relative to the home directory (it may be given as a web path inside it).</summary>
        internal static string RelativeToHome(string homeDirectory, string imagePath)
        {
            // Backslashes become slashes and a leading slash is dropped, then the home prefix is
            // cut case-insensitively. For example, home "/Portals/0/" with
            // "/Portals/0/Images/a.jpg" gives "Images/a.jpg". With no home directory, home is "/"
            // and nothing is cut.
            string path = imagePath.Replace('\\', '/').TrimStart('/');
            string home = (homeDirectory ?? string.Empty).Trim('/') + "/";
            if (home.Length > 1 && path.StartsWith(home, StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(home.Length);
            }
            return path;
        }

        private static void Draw(Image source, Bitmap target, Rectangle targetArea, Rectangle sourceArea)
        {
            using (Graphics graphics = Graphics.FromImage(target))
            {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // Copies sourceArea of the source into targetArea, scaling it in one pass.
                graphics.DrawImage(source, targetArea, sourceArea, GraphicsUnit.Pixel);
            }
        }

        private static void Save(Bitmap image, string path, int jpegQuality)
        {
            // The copy's folder is created first, so saving into a new size or gallery folder does
            // not fail.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The format follows the extension of the copy's path, which ends with the source
            // image's name. Extensions .jpg, .jpeg and any others not listed fall through to JPEG
            // at jpegQuality.
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png":
                    image.Save(path, ImageFormat.Png);
                    break;
                case ".gif":
                    image.Save(path, ImageFormat.Gif);
                    break;
                case ".bmp":
                    image.Save(path, ImageFormat.Bmp);
                    break;
                default:
                    ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    using (EncoderParameters parameters = new EncoderParameters(1))
                    {
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)jpegQuality);
                        image.Save(path, jpeg, parameters);
                    }
                    break;
            }
        }
    }
}
