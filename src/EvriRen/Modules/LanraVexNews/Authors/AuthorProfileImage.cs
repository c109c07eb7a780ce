using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Authors
{
    /// <summary>
    /// A resized copy of an author's profile image made for a module.
    /// </summary>
    public class AuthorProfileImage
    {
        public int ModuleID { get; set; }

        public int UserID { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>"tofit" or "tocrop".</summary>
        public string Resizing { get; set; }

        public bool Created { get; set; }

        public ArticleProfileImageType ProfileImageType { get; set; }
    }
}
