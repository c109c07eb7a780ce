namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Kind of a resized profile image.
    /// </summary>
    public enum ArticleProfileImageType
    {
        profileimage
    }
}
