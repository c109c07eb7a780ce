/*
 * Covers the plain article list: the page opens without errors, and visitors see only active,
 * approved, published, unexpired articles, newest first. Paging links stop at the last page, the
 * order setting applies, and the RSS link and custom list templates render. Administrators get
 * dashboard links that visitors don't. ListSite seeds seven articles around the current time and
 * offers AddModule, which turns "name=value" strings into module setting rows; FilterSite derives
 * from it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>The site with its own articles: three a visitor sees, and four a visitor doesn't.</summary>
    public class ListSite : Site
    {
        public ListSite()
        {
            // Dates are relative to now so the split holds on any day: Charlie expires in five
            // days and is still shown; the others are inactive, unapproved, published in two days,
            // or expired yesterday.
            Sql("DELETE FROM [LanraVexNews_ArticleCategories]; DELETE FROM [LanraVexNews_Articles];" +
                "INSERT INTO [LanraVexNews_Articles] ([PortalID], [UserID], [Title], [Summary], [PublishDate], [ExpireDate], [Active], [Approved]) VALUES " +
                "(0, 1, 'Alpha story', 'a', datetime('now', '-3 days'), NULL, 1, 1)," +
                "(0, 1, 'Bravo story', 'b', datetime('now', '-2 days'), NULL, 1, 1)," +
                "(0, 1, 'Charlie story', 'c', datetime('now', '-1 days'), datetime('now', '+5 days'), 1, 1)," +
                "(0, 1, 'Inactive story', 'd', datetime('now', '-1 days'), NULL, 0, 1)," +
                "(0, 1, 'Unapproved story', 'e', datetime('now', '-1 days'), NULL, 1, 0)," +
                "(0, 1, 'Future story', 'f', datetime('now', '+2 days'), NULL, 1, 1)," +
                "(0, 1, 'Expired story', 'g', datetime('now', '-9 days'), datetime('now', '-1 days'), 1, 1);");
        }

        public int AddModule(params string[] settings)
        {
            // Each setting is split at "=": "OrderPosts=Title ASC" gives name "OrderPosts" and
            // value "Title ASC". With no settings an empty SQL string is passed.
            return AddModuleWithSql(string.Concat(settings.Select(setting => setting.Split('=')).Select(pair =>
                "INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (@id, '" + pair[0] + "', '" + pair[1] + "');")));
        }
    }

    public class ListArticlesTests : IClassFixture<ListSite>
    {
        /// <summary>
        /// The three visible titles, newest first.
        /// </summary>
        private static readonly string[] Visible = { "Charlie story", "Bravo story", "Alpha story" };
        private readonly ListSite site;

        public ListArticlesTests(ListSite site)
        {
            this.site = site;
        }

        private static List<string> Titles(Browser page)
        {
            return Regex.Matches(page.Html, "(\\w+) story").Cast<Match>().Select(match => match.Value).ToList();
        }

        private static string PagingLink(Browser page, int pageNumber)
        {
            // The character after the number must be neither a digit nor a quote, so "Pageno=2"
            // does not match "Pageno=20". Null means no such link.
            Match link = Regex.Match(page.Html, "href=\"([^\"]*Pageno=" + pageNumber + "[^\"0-9][^\"]*)\"");
            return link.Success ? WebUtility.HtmlDecode(link.Groups[1].Value) : null;
        }

        [Fact]
        public void ModulePageOpens()
        {
            Browser page = site.Browse().Get("/Default.aspx?tabid=1");

            Assert.Equal(HttpStatusCode.OK, page.Status);
            Assert.Contains("id=\"dnn_ctr1_ViewLanraVexNews_pnlListArticles\"", page.Html);
            Assert.DoesNotContain("Exception", page.Html);
            Assert.DoesNotContain("Server Error", page.Html);
            // Passes only when no Exception row was logged, as group_concat yields NULL over no
            // rows.
            Assert.Null(site.Sql("SELECT group_concat([Message]) FROM [LanraVexNews_Log] WHERE [LogType] = 'Exception'") as string);
        }

        [Fact]
        public void ListsArticlesNewestFirstAndPageTwoThroughItsLink()
        {
            int tab = site.AddModule("NumberOfPosts=2");
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab);

            // Two per page: the two newest, with Alpha left for page two.
            Assert.Equal(new[] { "Charlie story", "Bravo story" }, Titles(page));
            string next = PagingLink(page, 2);
            Assert.NotNull(next);
            Assert.Equal(new[] { "Alpha story" }, Titles(page.Get(next)));
        }

        [Fact]
        public void VisitorSeesOnlyActiveApprovedPublishedUnexpiredArticles()
        {
            int tab = site.AddModule();
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab);

            Assert.Equal(Visible, Titles(page));
        }

        [Fact]
        public void PagingLinksStopAtTheLastPage()
        {
            Browser fits = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("NumberOfPosts=3"));
            Browser paged = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("NumberOfPosts=2"));

            Assert.Equal(Visible, Titles(fits));
            // All three fit on one page, so there is no page-2 link.
            Assert.Null(PagingLink(fits, 2));
            Assert.NotNull(PagingLink(paged, 2));
            // Three visible articles at two per page make exactly two pages.
            Assert.Null(PagingLink(paged, 3));
        }

        [Fact]
        public void OrderFollowsTheOrderSetting()
        {
            int tab = site.AddModule("OrderPosts=Title ASC");
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab);

            // Title order overrides the default newest-first order.
            Assert.Equal(new[] { "Alpha story", "Bravo story", "Charlie story" }, Titles(page));
        }

        [Fact]
        public void RssLinkShowsOnlyWhenSetAndTheListHasItemsAndOwnLoopTemplatesRender()
        {
            Browser plain = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule());
            Browser withRss = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("ShowRSSLink=True"));

            Assert.DoesNotContain("edn_rssLink", plain.Html);
            Assert.Contains("edn_rssLink", withRss.Html);

            // own list templates: the explorer block in a loop after plain text, with an image; the search help text hidden while the list has items
            string folder = Path.Combine(site.MailFolder, "../../DesktopModules/LanraVexNews/Templates/Default/");
            string item = "[REPEATER:START:ARTICLE]<a href=\"[TITLELINK]\">[TITLE]</a>[REPEATER:END:ARTICLE]";
            // The LOOP block sits after plain text and holds an image; the article repeater
            // follows it.
            File.WriteAllText(folder + "Loop.html", "<p>Intro</p>[LOOP:ITEMS]LOOPBY:SOURCE=[ARTICLEEXPLOREROPS]<img src=\"/images/remove-icon.png\" alt=\"ops\" />[LOOP:ITEMS]" + item);
            // SEARCH_HIDEFORMHELPERTEXT hides the help text while the list has items, leaving the
            // div empty.
            File.WriteAllText(folder + "Help.html", item + "[ITEMS:START]<div class=\"help\">[IF:SEARCH_HIDEFORMHELPERTEXT]Search help[/IF:SEARCH_HIDEFORMHELPERTEXT]</div>[ITEMS:END]");
            Browser loop = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("ArticleListTheme=Loop.html"));
            Assert.Contains("<img src=\"/images/remove-icon.png\" alt=\"ops\" />", loop.Html);
            Assert.Equal(Visible, Titles(loop));
            Assert.Contains("<div class=\"help\"></div>", site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("ArticleListTheme=Help.html")).Html);
        }

        [Fact]
        public void AdministratorGetsTheDashboardLinksAndVisitorDoesNot()
        {
            int tab = site.AddModule();
            Browser visitor = site.Browse().Get("/Default.aspx?tabid=" + tab);
            Browser admin = site.Browse().SignIn("admin", "admin").Get("/Default.aspx?tabid=" + tab);

            Assert.DoesNotContain("view=add", visitor.Html);
            // Only the signed-in administrator sees the add-article link, yet both lists hold the
            // same articles.
            Assert.Contains("view=add", admin.Html);
            Assert.Equal(Visible, Titles(admin));
        }
    }
}
