/*
 * Seeds a fixed set of four articles and checks how the module's detail view opens: from a list
 * link, through a custom theme's tokens, through the open-first and filter-by-id settings, and in
 * list mode. Unknown, hidden and other-module article ids must leave the view unrendered without
 * logging an exception, and only a signed-in administrator gets the edit link. Each test adds its
 * own module, so settings do not carry between tests, but the articles and the theme file written
 * by one test stay in the shared fixture.
 */
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>The site with its own articles: one in a child category, one unapproved, one not yet published.</summary>
    public sealed class ArticleSite : Site
    {
        public ArticleSite()
        {
            // Replaces all categories and articles with a two-level category tree and four
            // articles. Article 2 sits in the child category, 3 is unapproved, 4 is published two
            // days ahead, and 1 has no category. Bodies are stored HTML-encoded, and the tests
            // expect to find them decoded in the page.
            Sql("DELETE FROM [LanraVexNews_ArticleCategories]; DELETE FROM [LanraVexNews_Articles]; DELETE FROM [LanraVexNews_Categories];" +
                "INSERT INTO [LanraVexNews_Categories] ([CategoryID], [PortalID], [ParentCategoryID], [CategoryName]) VALUES (1, 0, NULL, 'Harbour'), (2, 0, 1, 'Ferries');" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [Summary], [Article], [PublishDate], [Approved]) VALUES " +
                "(1, 0, 1, 'Older story', 'o', '&lt;p&gt;Older text&lt;/p&gt;', datetime('now', '-3 days'), 1)," +
                "(2, 0, 1, 'Ferry story', 's', '&lt;p&gt;The ferry sails at noon.&lt;/p&gt;', datetime('now', '-1 days'), 1)," +
                "(3, 0, 1, 'Unapproved story', 'u', 'u', datetime('now', '-1 days'), 0)," +
                "(4, 0, 1, 'Future story', 'f', 'f', datetime('now', '+2 days'), 1);" +
                "INSERT INTO [LanraVexNews_ArticleCategories] ([ArticleID], [CategoryID]) VALUES (2, 2);");
        }

        /// <summary>
        /// Turns each "Name=Value" argument into a settings row for the new module. The text is
        /// split on '=', so a value containing '=' keeps only its part before the second '='. With
        /// no arguments, the module gets no settings rows.
        /// </summary>
        public int AddModule(params string[] settings)
        {
            string sql = string.Empty;
            foreach (string setting in settings)
            {
                string[] pair = setting.Split('=');
                sql += "INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (@id, '" + pair[0] + "', '" + pair[1] + "');";
            }
            return AddModuleWithSql(sql);
        }
    }

    public class OpenArticleTests : IClassFixture<ArticleSite>
    {
        private readonly ArticleSite site;

        public OpenArticleTests(ArticleSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Returns the markup between the article panel's id and the comments panel, across line
        /// breaks, or null when the page renders no article panel. The tests read null as "no
        /// article shown".
        /// </summary>
        private static string ArticleView(Browser page)
        {
            Match view = Regex.Match(page.Html, "_pnlViewArticle\"(.*?)_upPanelComments", RegexOptions.Singleline);
            return view.Success ? view.Groups[1].Value : null;
        }

        [Fact]
        public void ArticleOpensFromTheListLinkWithTextAuthorAndCategoryBreadcrumb()
        {
            int tab = site.AddModule();
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab);
            // The href is HTML-encoded in the page, so its query separators appear as &amp; and
            // must be decoded before the link is requested.
            string link = WebUtility.HtmlDecode(Regex.Match(page.Html, "<a href=\"([^\"]*)\">Ferry story</a>").Groups[1].Value);

            string view = ArticleView(page.Get(link));

            Assert.Contains("<p>The ferry sails at noon.</p>", view);
            Assert.Contains("Administrator", view);
            // The breadcrumb runs parent category, child category, then the title, because article
            // 2 belongs to Ferries, whose parent is Harbour.
            Assert.Matches(">Harbour</a> &gt; <a [^>]*>Ferries</a> &gt; <span class='eds-breadcrumb'>Ferry story", view);
            Assert.DoesNotContain("Older story", page.Html);
            // Carriage returns are removed so the check holds whether the title element ends its
            // lines with CRLF or LF.
            Assert.Contains("<title>\n\tFerry story", page.Html.Replace("\r", ""));

            // Following the breadcrumb's Ferries link lists that category alone, so the
            // uncategorised Older story stays out.
            page.Get(WebUtility.HtmlDecode(Regex.Match(view, "href='([^']*)'>Ferries</a>").Groups[1].Value));
            Assert.Contains("Ferry story", page.Html);
            Assert.DoesNotContain("Older story", page.Html);
        }

        [Fact]
        public void OwnThemesTitleLinkCarriesTheAuthorAndCategoryAndItsSocialSpanBecomesTheBlock()
        {
            // The theme goes into the site folder's default template directory; the mail folder
            // lies two levels below the site folder, hence the relative path.
            File.WriteAllText(Path.Combine(site.MailFolder, "../../DesktopModules/LanraVexNews/Templates/Default/Own.html"), "[ArticleHeader]<a class=\"own\" href=\"[TITLELINK]\">[TITLE]</a>[/ArticleHeader]" +
                "[ArticleFooter]<footer>[TSocial][preSocial]<h3>Share</h3>[/preSocial][postSocial]<hr/>[/postSocial][/TSocial]</footer>[/ArticleFooter]");
            int tab = site.AddModule("ArticleDetailsTheme=Own.html", "UserIDInLink=True", "PassCategoryID=True");
            string html = site.Browse().Get("/Default.aspx?tabid=" + tab + "&ArticlesID=2&AID=" + tab).Html;

            // UserIDInLink appends the author's user id, 1, to the title link.
            Assert.Contains("<a class=\"own\" href=\"/Default.aspx?tabid=" + tab + "&ArticlesID=2&AID=" + tab + "&u=1\">", html);
            // The TSocial markers vanish, and the preSocial and postSocial contents wrap the
            // generated social block. Newlines become spaces so that .* can cross them.
            Assert.Matches("<footer><h3>Share</h3>\\s*<div class=\"edn_article edn_article2\">.*</div>\\s*<hr/></footer>", html.Replace("\n", " "));
            Assert.DoesNotContain("Social]", html);
            // With PassCategoryID, the incoming catid and did values are carried into the title
            // link after the user id.
            Assert.Contains("&AID=" + tab + "&u=1&catid=2&did=5\">", site.Browse().Get("/Default.aspx?tabid=" + tab + "&ArticlesID=2&AID=" + tab + "&catid=2&did=5").Html);
        }

        [Fact]
        public void UnknownHiddenOrOtherModulesArticleIdShowsNoArticle()
        {
            int tab = site.AddModule();
            // 99 does not exist, abc is not a number, 3 is unapproved and 4 is not yet published;
            // each must still answer 200 with no article view.
            foreach (string id in new[] { "99", "abc", "3", "4" })
            {
                Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab + "&ArticlesID=" + id + "&AID=" + tab);
                Assert.Equal(HttpStatusCode.OK, page.Status);
                Assert.Null(ArticleView(page));
            }
            // Asked for with another module's id, 999, article 2 is not opened, and the module
            // shows its list instead, which includes Older story.
            Browser other = site.Browse().Get("/Default.aspx?tabid=" + tab + "&ArticlesID=2&AID=999");
            Assert.Null(ArticleView(other));
            Assert.Contains("Older story", other.Html);
            // group_concat yields NULL when no exception row exists; that comes back as DBNull,
            // which the as cast turns into null.
            Assert.Null(site.Sql("SELECT group_concat([Message]) FROM [LanraVexNews_Log] WHERE [LogType] = 'Exception'") as string);
        }

        [Fact]
        public void OpenFirstArticleAndFilterByOneArticleOpenItWithoutALink()
        {
            // The article opened first is Ferry story, the newest approved and already published
            // one: it is one day old against three for Older story, and articles 3 and 4 are
            // excluded.
            Browser first = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("OpenFirstArticle=True"));
            Browser filtered = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("FilterByArticleID=True", "FilterByArticleIDs=1", "FilterByArticlesOpenArticleDetails=True"));

            Assert.Contains("The ferry sails at noon.", ArticleView(first));
            Assert.Contains("Older text", ArticleView(filtered));
        }

        [Fact]
        public void OpenedArticleIsOnTopOfTheListInListMode()
        {
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + site.AddModule("OpenArticleLinkInListMode=True"));
            page.Get(WebUtility.HtmlDecode(Regex.Match(page.Html, "<a href=\"([^\"]*)\">Older story</a>").Groups[1].Value));

            Assert.Null(ArticleView(page));
            // In list mode the opened Older story shows no detail view but is listed ahead of the
            // newer Ferry story.
            Assert.True(page.Html.IndexOf("Older story") < page.Html.IndexOf("Ferry story"));
        }

        [Fact]
        public void OnlyAnAdministratorGetsTheEditLink()
        {
            string url = "/Default.aspx?tabid=" + site.AddModule() + "&ArticlesID=2&AID=";
            // The tab id is read back from the URL and appended as AID, since the module id equals
            // the tab id.
            url += Regex.Match(url, "tabid=(\\d+)").Groups[1].Value;

            Assert.DoesNotContain("lanravexnews-editLink", site.Browse().Get(url).Html);
            // The same URL requested after signing in as admin shows the edit link, pointing at
            // article 2.
            Assert.Matches("class=\"lanravexnews-editLink\" href=\"[^\"]*articleid=2[^\"]*\">Edit</a>", site.Browse().SignIn("admin", "admin").Get(url).Html);
        }
    }
}
