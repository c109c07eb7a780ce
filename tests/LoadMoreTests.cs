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
            string start = Regex.Match(page.Html, "nextStartIndex: (\\d+)").Groups[1].Value;
            string service = "/DesktopModules/LanraVexNews/ExternalServices/GetArticles.ashx?tabId=" + tab + "&moduleId=" + tab + "&start=";

            Assert.Contains("class=\"lvn-load-more-button\"", page.Html);
            Assert.Contains("js/lanravexnews.loadmorearticles.infinitescrolling-1.0.js", page.Html);
            Assert.Equal("2", start);
            Assert.Matches("Bravo story.*\"more\":true", site.Browse().Get(service + start).Html);
            Assert.Matches("Alpha story.*\"more\":false", site.Browse().Get(service + "3").Html);
            Assert.Equal("{\"html\":\"\",\"more\":false}", site.Browse().Get(service + "4").Html);
        }
    }
}
