using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public partial class NewsDataController
    {
        /// <summary>One page of a list: its articles and the number of items of the whole list.</summary>
        public class NewsArticles
        {
            public List<Article> listArticle = new List<Article>();

            public int AllItemsCountForPageing { get; set; }
        }
    }
}
