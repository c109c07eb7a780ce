namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class Article
    {
        /// <summary>A language the article is translated into.</summary>
        public class Localization
        {
            public string LocaleCode { get; set; }
        }
    }
}
