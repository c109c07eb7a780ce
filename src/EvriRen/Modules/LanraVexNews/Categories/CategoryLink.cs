namespace EvriRen.Modules.LanraVexNews.Categories
{
    /// <summary>The category link an article view was opened from.</summary>
    public class CategoryLink
    {
    }
}
