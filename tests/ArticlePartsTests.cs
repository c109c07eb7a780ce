/*
 * Checks what an opened article shows and serves over HTTP: documents and their download counter,
 * links, related articles (also through a custom template folder), gallery images built from
 * markers in the text, and the voting handler. The class fixture and its database are shared by
 * every test, but xUnit builds a new instance per test, so the constructor empties the four part
 * tables each time and every test inserts its own rows and adds its own module. The number
 * AddModule returns serves as both tab id and module id in URLs and posts. Pages are read with
 * regular expressions over the raw HTML, and stored counts are checked with SQL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>The opened article's parts: documents and their download, links, related articles, gallery images in the text and their lightbox, voting.</summary>
    public class ArticlePartsTests : IClassFixture<ArticleSite>
    {
        /// <summary>
        /// Shared by all tests of the class; only the rows the constructor deletes are reset
        /// between tests.
        /// </summary>
        private readonly ArticleSite site;

        public ArticlePartsTests(ArticleSite site)
        {
            this.site = site;
            // Runs before each test, so parts left by an earlier test never show up. The seeded
            // articles 1 ("Older story") and 3 ("Unapproved story") stay, and so do articles added
            // by tests, which is why those use their own ids (20, 21).
            site.Sql("DELETE FROM [LanraVexNews_Documents]; DELETE FROM [LanraVexNews_ArticleLinks]; DELETE FROM [LanraVexNews_RelatedArticles]; DELETE FROM [LanraVexNews_ArticleVotes];");
        }

        /// <summary>
        /// The tab id is passed twice, as tabid and as AID; for example Url(5, 2) gives
        /// "/Default.aspx?tabid=5&amp;ArticlesID=2&amp;AID=5", which is also the form the module
        /// writes for its own article links.
        /// </summary>
        private static string Url(int tab, int article)
        {
            return "/Default.aspx?tabid=" + tab + "&ArticlesID=" + article + "&AID=" + tab;
        }

        /// <summary>
        /// Returns the href of the first anchor whose inner text is exactly text, HTML-decoded so
        /// "&amp;amp;" compares as "&amp;". The text goes into the pattern unescaped, and with no
        /// match the result is an empty string.
        /// </summary>
        private static string Link(Browser page, string text)
        {
            return WebUtility.HtmlDecode(Regex.Match(page.Html, "<a href=\"([^\"]*)\"[^>]*>" + text + "</a>").Groups[1].Value);
        }

        /// <summary>Posts a vote as the voting script does, in the session of the client; returns the answer.</summary>
        private static string Vote(HttpClient client, Browser page, int module, int article, int rate)
        {
            // The fields named as the page's voting script sends them, with the portal fixed at 0.
            var fields = new Dictionary<string, string> { { "portalID", "0" }, { "moduleID", module.ToString() }, { "articleID", article.ToString() }, { "rate", rate.ToString() } };
            // The handler path is resolved against the page's URL, so host and port come from the
            // browsed site. The client passed in decides which cookies, and so which session, go
            // with the post.
            HttpResponseMessage answer = client.PostAsync(new Uri(new Uri(page.Url), "/DesktopModules/LanraVexNews/ArticleVoting.ashx"), new FormUrlEncodedContent(fields)).Result;
            // Status and body in one string, for example "200 {\"rating\":\"4.0\",...}", so one
            // assertion checks both.
            return (int)answer.StatusCode + " " + answer.Content.ReadAsStringAsync().Result;
        }

        private static string SeedFile(string name)
        {
            // Four levels up from the test output folder reaches the repository, so the served
            // download is compared with the file kept in the source tree.
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/DesktopModules/LanraVexNews/SeedFiles/LanraVexNews", name));
        }

        [Fact]
        public void DocumentIsListedAndDownloadedWithItsBytesAndCounted()
        {
            // Document 50 belongs to the visible article 2 and names a file from the module's seed
            // files.
            site.Sql("INSERT INTO [LanraVexNews_Documents] ([DocumentID], [ArticleID], [Title], [FileName], [FileSize]) VALUES (50, 2, 'Timetable', 'release-notes.txt', 66)");
            Browser page = site.Browse().Get(Url(site.AddModule(), 2));

            Assert.Contains("<h3>Documents</h3>", page.Html);
            // Follows the listed link and expects the handler to return the file's text unchanged.
            Assert.Equal(SeedFile("Documents/release-notes.txt"), page.Get(Link(page, "Timetable")).Html);
            // SQLite integers come back as long, hence 1L; one download means a counter of exactly
            // one.
            Assert.Equal(1L, site.Sql("SELECT [NumberOfDownloads] FROM [LanraVexNews_Documents] WHERE [DocumentID] = 50"));
        }

        [Fact]
        public void LinksToAnAddressAPageAndAVisibleArticleAreShown()
        {
            // Four links on article 2: an address, a page (tab 1), and two article links, to the
            // visible article 1 and to the unapproved article 3, which must be left out.
            site.Sql("INSERT INTO [LanraVexNews_ArticleLinks] ([ArticleID], [LinkType], [Title], [URL], [TabID], [LinkedArticleID], [Position]) VALUES " +
                "(2, 'URL', 'Harbour office', 'http://127.0.0.1/harbour', NULL, NULL, 1), (2, 'Page', 'Home page', NULL, 1, NULL, 2), (2, 'Document', NULL, NULL, NULL, 1, 3), (2, 'Document', NULL, NULL, NULL, 3, 4)");
            int tab = site.AddModule();
            Browser page = site.Browse().Get(Url(tab, 2));

            Assert.Equal("http://127.0.0.1/harbour", Link(page, "Harbour office"));
            Assert.Contains("tabid=1", Link(page, "Home page"));
            // The article link points to the current tab, not to the tab the article was written
            // on.
            Assert.Equal(Url(tab, 1), Link(page, "Older story"));
            Assert.DoesNotContain("Unapproved story", page.Html);
        }

        [Fact]
        public void RelatedArticlesThatAreVisibleAreLinkedWhenTheModuleShowsThem()
        {
            // OR IGNORE keeps the insert from failing when article 1 already has one of these
            // category rows.
            site.Sql("INSERT INTO [LanraVexNews_RelatedArticles] ([ArticleID], [RelatedArticleID]) VALUES (2, 1), (2, 3); INSERT OR IGNORE INTO [LanraVexNews_ArticleCategories] ([ArticleID], [CategoryID]) VALUES (1, 1), (1, 2)");
            int tab = site.AddModule("EnableRelatedArticles=True");
            int oneCategory = site.AddModule("EnableRelatedArticles=True");
            // In the second module, All Users may comment everywhere but may add articles only in
            // category 1; on that module the related article's entry carries a category link,
            // which the assertion on oneCategory checks.
            site.Sql("INSERT INTO [LanraVexNews_Permissions] ([PortalID], [ModuleID], [CategoryID], [RoleName], [PermissionName]) VALUES (0, " + oneCategory + ", NULL, 'All Users', 'AllowToComment'), (0, " + oneCategory + ", 1, 'All Users', 'AddArticle')");
            Browser page = site.Browse().Get(Url(tab, 2));

            Assert.Contains("<h3>Related articles</h3>", page.Html);
            Assert.Equal(Url(tab, 1), Link(page, "Older story"));
            Assert.DoesNotContain("Unapproved story", page.Html);
            // A module without EnableRelatedArticles shows no heading, although the related rows
            // exist.
            Assert.DoesNotContain("Related articles", site.Browse().Get(Url(site.AddModule(), 2)).Html);
            Assert.Matches("Older story</a> <a [^>]*>Harbour</a></li>", site.Browse().Get(Url(oneCategory, 2)).Html);

            // The mail folder lies two levels below the site root, so this path reaches the
            // module's template folders.
            string own = Path.Combine(site.MailFolder, "../../DesktopModules/LanraVexNews/Templates/Own/");
            Directory.CreateDirectory(own);
            File.WriteAllText(own + "ArticleDetails.html", "[ArticleContent][RELATEDARTICLES][/ArticleContent]");
            // A related-articles template with its header, item and footer parts; each item writes
            // only the title, inside li tags.
            File.WriteAllText(own + "RelatedArticles.html", "[Header]Items[Header]<ol>[DetailPart]Items[DetailPart]{Detail@@RelatedArticleItem:Title]<li><{TitleRelatedArticle}></li>[DetailPart]Items[DetailPart][Footer]Items[Footer]</ol>[Footer]Items[Footer]");
            // Only the visible related article is listed, and the tokens are replaced by plain
            // markup.
            Assert.Matches("<ol>\\s*<li>Older story</li>\\s*</ol>", site.Browse().Get(Url(site.AddModule("EnableRelatedArticles=True", "TemplatesFolderDetails=Own"), 2)).Html);
        }

        [Fact]
        public void GalleryImagesOfTheTextAreShownAndMissingOnesRemoved()
        {
            // A gallery link and image marker stored HTML-encoded, as the article text holds them;
            // {0} fills both the item id and the pid.
            string item = "&lt;!--LanraVexNewsGalleryLink itemid={0}--&gt;&lt;img src=&quot;&lt;!--LanraVexNewsImage pid={0}--&gt;&quot; alt=&quot;pic{0}&quot; /&gt;&lt;!--/LanraVexNewsGalleryLink --&gt;";
            // Item 30 exists in gallery 5 and item 99 does not; article 21 was published yesterday
            // and uses gallery 5.
            site.Sql("INSERT INTO [LanraVexNews_GalleryItems] ([ObjectID], [GalleryID], [FileName]) VALUES (30, 5, 'LanraVexNews/Gallery/placeholder.png');" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [Title], [Article], [PublishDate], [ArticleGalleryID]) VALUES (21, 0, 'Quay', '" + string.Format(item, 30) + string.Format(item, 99) + "', datetime('now', '-1 days'), 5)");
            Browser page = site.Browse().Get(Url(site.AddModule(), 21));
            // Empty when no pic30 image was written, which makes the next assertion fail.
            string image = Regex.Match(page.Html, "<img src=\"([^\"]*)\" alt=\"pic30\" />").Groups[1].Value;

            Assert.StartsWith("/Portals/0/LanraVexNews/galleryimages/5/", image);
            // The image of the missing item is removed, and so are the gallery markers themselves.
            Assert.DoesNotContain("pic99", page.Html);
            Assert.DoesNotContain("LanraVexNewsGalleryLink", page.Html);
            Assert.Contains("src=\"/DesktopModules/LanraVexNews/js/lightbox.min.js\"", page.Html);
            // The rewritten image address must actually be served.
            Assert.Equal(HttpStatusCode.OK, page.Get(image).Status);
            Assert.Contains("var lightbox", page.Get("/DesktopModules/LanraVexNews/js/lightbox.min.js").Html);
        }

        [Fact]
        public void VoteIsCountedAndTheRatingShown()
        {
            int tab = site.AddModule("EnableArticleVoting=True");
            Browser page = site.Browse().Get(Url(tab, 2));

            Assert.Contains("js/newsarticlevotingmodule.js", page.Html);
            // The voting box selector and the script options hold the tab number, since it is also
            // the module id.
            Assert.Contains("selector: '#lvnVotingBox_" + tab + "'", page.Html);
            Assert.Contains("portalID:0,moduleID:" + tab + ",tabID:" + tab + ",articleID:2}", page.Html);
            // A fresh client's first vote of 4 is counted; the rating is written with one decimal
            // and the vote count beside it.
            Assert.Equal("200 {\"rating\":\"4.0\",\"votes\":1,\"counted\":true}", Vote(new HttpClient(), page, tab, 2, 4));
            // The reloaded page shows the stored rating and number of votes.
            Assert.Contains("<span class=\"edn_rating\">4.0</span> (<span class=\"edn_votes\">1</span>)", page.Get(Url(tab, 2)).Html);
        }

        [Fact]
        public void SecondVoteOfASessionAndVotesWhereVotingIsOffAreNotCounted()
        {
            int tab = site.AddModule("EnableArticleVoting=True");
            Browser page = site.Browse().Get(Url(tab, 2));
            // The cookie container carries the session cookie, so the handler sees both votes as
            // coming from the same visitor.
            var session = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

            Assert.Contains("\"counted\":true", Vote(session, page, tab, 2, 5));
            // The repeated vote is answered but not counted: the rating stays 5.0 from one vote.
            Assert.Equal("200 {\"rating\":\"5.0\",\"votes\":1,\"counted\":false}", Vote(session, page, tab, 2, 1));
            // 404 for a module without voting, and for the unapproved article 3 on a module with
            // voting.
            Assert.StartsWith("404", Vote(new HttpClient(), page, site.AddModule(), 2, 3));
            Assert.StartsWith("404", Vote(new HttpClient(), page, tab, 3, 3));
            // Of the four posts only the first one left a row.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM [LanraVexNews_ArticleVotes]"));
        }

        [Fact]
        public void ArticleWithoutPartsShowsNoBlockAndNoHeading()
        {
            // Article 1 has no documents, links, related articles or gallery images, even with
            // related articles switched on.
            string view = site.Browse().Get(Url(site.AddModule("EnableRelatedArticles=True"), 1)).Html;

            Assert.Contains("Older text", view);
            Assert.DoesNotContain("lightbox.min.js", view);
            // Only the part before the comments panel is checked, since the comments may have
            // headings of their own; the page must contain "_upPanelComments" or Substring throws.
            Assert.DoesNotContain("<h3>", view.Substring(0, view.IndexOf("_upPanelComments")));
        }

        [Fact]
        public void DownloadWithoutPermissionIsRefusedAndNotCounted()
        {
            // Article 20 is marked as having permissions of its own and gets no permission rows;
            // document 51 hangs on it and document 52 on the visible article 2.
            site.Sql("INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [Title], [PublishDate], [HasPermissions]) VALUES (20, 0, 'Locked', datetime('now', '-1 days'), 1);" +
                "INSERT INTO [LanraVexNews_Documents] ([DocumentID], [ArticleID], [Title], [FileName]) VALUES (51, 20, 'Secret', 'release-notes.txt'), (52, 2, 'Plan', 'release-notes.txt')");
            int tab = site.AddModule();
            // @id is replaced by the new module's id; this module grants All Users only
            // commenting, so its documents are neither listed nor downloadable.
            int noDownloads = site.AddModuleWithSql("INSERT INTO [LanraVexNews_Permissions] ([PortalID], [ModuleID], [RoleName], [PermissionName]) VALUES (0, @id, 'All Users', 'AllowToComment')");
            string handler = "/DesktopModules/LanraVexNews/DocumentDownload.ashx?op=download&PortalId=0&ModuleID=";

            Assert.DoesNotContain("Secret", site.Browse().Get(Url(tab, 20)).Html);
            Assert.DoesNotContain("Plan", site.Browse().Get(Url(noDownloads, 2)).Html);
            // The handler refuses the download in both cases, whether the article or the module
            // withholds the right.
            Assert.Equal(HttpStatusCode.Forbidden, site.Browse().Get(handler + tab + "&ArticleID=20&DocumentID=51").Status);
            Assert.Equal(HttpStatusCode.Forbidden, site.Browse().Get(handler + noDownloads + "&ArticleID=2&DocumentID=52").Status);
            // Neither refused download was counted.
            Assert.Equal(0L, site.Sql("SELECT SUM([NumberOfDownloads]) FROM [LanraVexNews_Documents] WHERE [DocumentID] IN (51, 52)"));
            // The administrator may download the document of the locked article.
            Assert.Equal(HttpStatusCode.OK, site.Browse().SignIn("admin", "admin").Get(handler + tab + "&ArticleID=20&DocumentID=51").Status);
        }
    }
}
