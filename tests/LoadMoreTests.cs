/*
 * Checks the load-more pagination of a module that shows one article per page. The rendered page
 * must carry the button, its script and the next start index, and the article service must return
 * the following articles one call at a time until it reports that no more remain. A second test
 * filters the service by a tag and expects only the tagged articles to be paged.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    public class LoadMoreTests : IClassFixture<ListSite>
    {
        private readonly ListSite site;

        public LoadMoreTests(ListSite site)
        {
            this.site = site;
        }

        [Fact]
        public void ButtonLoadsTheNextArticlesUntilTheLast()
        {
            int tab = site.AddModule("MainNewsPaginationType=LoadMore", "NumberOfPosts=1");
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab);
            // The page's script holds the index the first service call starts from; with one
            // article already shown, that index is 2.
            string start = Regex.Match(page.Html, "nextStartIndex: (\\d+)").Groups[1].Value;
            // The tab id is also passed as the module id, which works because each added module
            // shares its tab's id.
            string service = "/DesktopModules/LanraVexNews/ExternalServices/GetArticles.ashx?tabId=" + tab + "&moduleId=" + tab + "&start=";

            Assert.Contains("class=\"lvn-load-more-button\"", page.Html);
            Assert.Contains("js/lanravexnews.loadmorearticles.infinitescrolling-1.0.js", page.Html);
            Assert.Equal("2", start);
            Assert.Contains("Load 1 more (2 articles remain)", page.Html);
            // Each call returns JSON with the next article's HTML, whether more remain, and the
            // new button text. Start 2 gives Bravo with one article left, start 3 gives Alpha and
            // ends, and start 4 is past the end, so every field is empty.
            Assert.Matches("Bravo story.*\"more\":true,\"button\":\".*Load the remaining 1 articles", site.Browse().Get(service + start).Html);
            Assert.Matches("Alpha story.*\"more\":false", site.Browse().Get(service + "3").Html);
            Assert.Equal("{\"html\":\"\",\"more\":false,\"button\":\"\"}", site.Browse().Get(service + "4").Html);
        }

        [Fact]
        public void FilteredListLoadsItsOwnNextArticle()
        {
            // Tag 41 goes on two articles only, so with the tag filter the start index 2 reaches
            // the last of them.
            site.Sql("INSERT INTO [LanraVexNews_Tags] VALUES (41, 0, 'Picked');" +
                "INSERT INTO [LanraVexNews_ArticleTags] SELECT [ArticleID], 41 FROM [LanraVexNews_Articles] WHERE [Title] IN ('Alpha story', 'Charlie story');");
            int tab = site.AddModule("MainNewsPaginationType=LoadMore", "NumberOfPosts=1");
            string answer = site.Browse().Get("/DesktopModules/LanraVexNews/ExternalServices/GetArticles.ashx?Event=" + tab + "&SRC&TagIDQS=41&tabId=" + tab + "&moduleId=" + tab + "&start=2").Html;

            Assert.Equal(new[] { "Alpha story" }, Regex.Matches(answer, "[A-Z][a-z]+ story").Cast<Match>().Select(match => match.Value));
            Assert.EndsWith("\"more\":false,\"button\":\"\"}", answer);
        }
    }
}
