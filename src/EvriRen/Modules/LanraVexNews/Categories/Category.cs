namespace EvriRen.Modules.LanraVexNews.Categories
{
    /// <summary>A category of a category menu with the number of items it holds.</summary>
    public class Category
    {
        public int CategoryID { get; set; }

        public int Count { get; set; }
    }
}
