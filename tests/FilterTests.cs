/*
 * Checks how the article list narrows by category, date, month, year, tag, author and author
 * group, and what the category header shows. It also covers the filtered-list cache, paging and
 * social profile lists, and bad or unknown ids. FilterSite derives from ListSite, keeping its
 * AddModule that turns "name=value" strings into module settings. Its own constructor, which runs
 * after ListSite's, replaces the articles with four dated stories. Titles reads story titles from
 * the HTML, and Filter builds the filter URL with the Event and SRC parameters that every filter
 * request carries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>
    /// Four dated stories by three authors in a parent category, its child and another one, with two tags and an
    /// author group (users 1 and 3); user 3 signs in with password "pw".
    /// </summary>
    public sealed class FilterSite : ListSite
    {
        public FilterSite()
        {
            // ListSite's constructor has already inserted its seven articles, so they are deleted
            // first. Category 11 is a child of 10, and the articles go to Parent (1), Child (2)
            // and Other (3, 4). Tag 21 covers 1 and 2, tag 22 covers 3, and author group 21 holds
            // users 3 and 1. Only user 3 gets a password hash, matching the "pw" sign-in.
            Sql("DELETE FROM [LanraVexNews_ArticleCategories]; DELETE FROM [LanraVexNews_Articles];" +
                "INSERT INTO [Users] ([UserID], [PortalID], [Username], [DisplayName], [PasswordSalt], [PasswordHash]) VALUES (2, 0, 'w2', 'Writer Two', '', ''), (3, 0, 'w3', 'Writer Three', '', '30c952fab122c3f9759f02a6d95c3758b246b4fee239957b2d4fee46e26170c4');" +
                "INSERT INTO [LanraVexNews_Categories] ([CategoryID], [PortalID], [ParentCategoryID], [CategoryName], [CategoryText]) VALUES (10, 0, NULL, 'Parent', 'About the parent'), (11, 0, 10, 'Child', ''), (12, 0, NULL, 'Other', '');" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [PublishDate]) VALUES " +
                "(1, 0, 2, 'Alpha story', '2020-03-15 12:00:00'), (2, 0, 2, 'Bravo story', '2020-03-20 12:00:00'), (3, 0, 3, 'Charlie story', '2020-07-01 12:00:00'), (4, 0, 1, 'Delta story', '2021-01-05 12:00:00');" +
                "INSERT INTO [LanraVexNews_ArticleCategories] VALUES (1, 10), (2, 11), (3, 12), (4, 12);" +
                "INSERT INTO [LanraVexNews_Tags] VALUES (21, 0, 'Releases'), (22, 0, 'Security');" +
                "INSERT INTO [LanraVexNews_ArticleTags] VALUES (1, 21), (2, 21), (3, 22);" +
                "INSERT INTO [LanraVexNews_AuthorGroups] VALUES (21, 0, 'Editors');" +
                "INSERT INTO [LanraVexNews_AuthorGroupMembers] VALUES (21, 3), (21, 1);");
        }
    }

    public class FilterTests : IClassFixture<FilterSite>
    {
        /// <summary>
        /// Newest first: Bravo (20 March) comes before Alpha (15 March).
        /// </summary>
        private static readonly string[] MarchStories = { "Bravo story", "Alpha story" };
        private readonly FilterSite site;

        public FilterTests(FilterSite site)
        {
            this.site = site;
        }

        private static List<string> Titles(Browser page)
        {
            // Every "<word> story" in document order, so a title shown twice is counted twice.
            return Regex.Matches(page.Html, "(\\w+) story").Cast<Match>().Select(match => match.Value).ToList();
        }

        private Browser Filter(int module, string query, Browser browser = null)
        {
            // Passing a browser keeps its cookies across calls; otherwise each call starts a new
            // anonymous one.
            return (browser ?? site.Browse()).Get("/Default.aspx?tabid=" + module + "&Event=" + module + "&SRC&" + query);
        }

        [Fact]
        public void ArchiveControlListsTheCategoryWithItsChildCategory()
        {
            // ArticleDisplayControl=1 selects the archive display; the container title setting
            // lets the heading name the filter.
            int module = site.AddModule("ArticleDisplayControl=1", "DynamicModuleConatinerTitle=True");

            Browser parent = site.Browse().Get("/Default.aspx?tabid=" + module + "&Event=" + module + "&New=10");
            // Category 10 includes its child, so Alpha (Parent) and Bravo (Child) are both listed.
            Assert.Equal(MarchStories, Titles(parent));
            Assert.Contains("<h2 class=\"Head\">Parent</h2>", parent.Html);
            // The child category alone lists only its own article.
            Assert.Equal(new[] { "Bravo story" }, Titles(site.Browse().Get("/Default.aspx?tabid=" + module + "&Event=" + module + "&New=11")));
        }

        [Fact]
        public void CategoryMenuLinkListsTheCategory()
        {
            int module = site.AddModule();

            Assert.Equal(MarchStories, Titles(Filter(module, "New=10")));
        }

        [Fact]
        public void CategoryHeaderShowsNameDescriptionCountAndEditLinkOnlyToEditors()
        {
            int module = site.AddModule();
            string url = "/Default.aspx?tabid=" + module + "&catid=10&cat_module=" + module;
            // Without catid there is no category header.
            Assert.DoesNotContain("edn_categoryName", site.Browse().Get("/Default.aspx?tabid=" + module).Html);
            Assert.Contains("edn_categoryName", site.Browse().Get("/Default.aspx?tabid=" + module + "&catid=12&cat_module=" + module).Html);
            // cat_module names another module, so this one shows no header.
            Assert.DoesNotContain("edn_categoryName", site.Browse().Get("/Default.aspx?tabid=" + module + "&catid=12&cat_module=1").Html);

            Browser admin = site.Browse().SignIn("admin", "admin").Get(url);
            Browser visitor = site.Browse().Get(url);

            // The count is 2 although only Alpha is filed under Parent; Bravo from the child
            // category is counted too.
            Assert.Contains("edn_categoryName\">Parent <span class=\"edn_categoryCount\">2</span>", visitor.Html);
            Assert.Contains("About the parent", visitor.Html);
            Assert.DoesNotContain("[Edit]", visitor.Html);
            Assert.Contains("[Edit]", admin.Html);

            // A category without text but with an image path, for the template below.
            site.Sql("INSERT INTO [LanraVexNews_Categories] ([CategoryID], [PortalID], [CategoryName], [CategoryImage]) VALUES (13, 0, 'Pictured', 'LanraVexNews/Gallery/placeholder.png')");
            // The template is written into the Default templates folder next to MailFolder and
            // stays there for the rest of the run.
            File.WriteAllText(Path.Combine(site.MailFolder, "../../DesktopModules/LanraVexNews/Templates/Default/CategoryImage.html"),
                "[REPEATER:START:CATEGORY]<h1 class=\"pictured\">[CATEGORY:NAME]<img src=\"[CATEGORY:IMAGE:DEFAULT]\" />[CATEGORY:IMAGE:END]</h1>[REPEATER:END:CATEGORY]");
            int pictured = site.AddModule("ArticleListTheme=CategoryImage.html");
            // The image is served through WGF_Image.aspx with p set to the category id.
            Assert.Matches("<h1 class=\"pictured\">Pictured<img src=\"[^\"]*WGF_Image.aspx\\?p=13[^\"]*\" /></h1>", site.Browse().Get("/Default.aspx?tabid=" + pictured + "&catid=13&cat_module=" + pictured).Html);
        }

        [Fact]
        public void DayMonthAndYearListTheirArticlesAndNameTheMonth()
        {
            int module = site.AddModule("DynamicModuleConatinerTitle=True");

            // Date is day-month-year, so 15-3-2020 is 15 March.
            Assert.Equal(new[] { "Alpha story" }, Titles(Filter(module, "Date=15-3-2020")));
            Browser month = Filter(module, "Month=3-2020");
            Assert.Equal(MarchStories, Titles(month));
            Assert.Contains("<h2 class=\"Head\">March 2020</h2>", month.Html);
            // All three 2020 stories, newest first; Delta is from 2021.
            Assert.Equal(new[] { "Charlie story", "Bravo story", "Alpha story" }, Titles(Filter(module, "Year=2020")));
        }

        [Fact]
        public void TagAuthorAndAuthorGroupListTheirArticles()
        {
            int module = site.AddModule("DynamicModuleConatinerTitle=True");

            Browser tag = Filter(module, "TagIDQS=21");
            Assert.Equal(MarchStories, Titles(tag));
            Assert.Contains("<h2 class=\"Head\">Releases</h2>", tag.Html);
            Browser author = Filter(module, "AuthorIDQS=2");
            Assert.Equal(MarchStories, Titles(author));
            Assert.Contains("<h2 class=\"Head\">Writer Two</h2>", author.Html);
            // Group 21's members are users 3 and 1, so Charlie and Delta are listed, newest first.
            Assert.Equal(new[] { "Delta story", "Charlie story" }, Titles(Filter(module, "AuthorGrpIDQS=21")));
        }

        [Fact]
        public void FilteredListCacheIsKeptPerUserAndCatid()
        {
            // Bound to category 10, the module is still filtered by tag below.
            int bound = site.AddModule("ModuleBoundToCategory=10");
            int module = site.AddModule();

            Assert.Contains("[Edit]", Filter(bound, "TagIDQS=21", site.Browse().SignIn("admin", "admin")).Html);
            // The visitor asks for the same URL right after the admin, and no [Edit] means the
            // admin's cached list was not reused.
            Assert.DoesNotContain("[Edit]", Filter(bound, "TagIDQS=21").Html);
            Assert.Contains("edn_categoryName\">Other", Filter(module, "Date=1-7-2020&catid=12&cat_module=" + module).Html);
            // The same date filter with another catid gives a different header, so catid keeps
            // cache entries apart.
            Assert.Contains("edn_categoryName\">Parent", Filter(module, "Date=1-7-2020&catid=10&cat_module=" + module).Html);
        }

        [Fact]
        public void PageTwoOfAFilteredListKeepsTheFilter()
        {
            int module = site.AddModule("NumberOfPosts=1");
            Browser first = Filter(module, "TagIDQS=21");
            // Takes the first link to page 2 of the tag-filtered list.
            Match next = Regex.Match(first.Html, "href=\"([^\"]*Pageno=2[^\"]*)\"");

            Assert.Equal(new[] { "Bravo story" }, Titles(first));
            // Page two still holds only tag 21's older story.
            Assert.Equal(new[] { "Alpha story" }, Titles(first.Get(System.Net.WebUtility.HtmlDecode(next.Groups[1].Value))));
        }

        [Fact]
        public void SocialInstanceListsOnlyTheProfileUsersArticlesAndItsDashboardOnlyToThatUser()
        {
            int module = site.AddModule("IsSocialInstance=True");

            // Without a profile UserId, a social instance lists nothing.
            Assert.Empty(Titles(site.Browse().Get("/Default.aspx?tabid=" + module)));
            Assert.Equal(new[] { "Charlie story" }, Titles(site.Browse().Get("/Default.aspx?tabid=" + module + "&UserId=3")));
            // A date filter combines with the profile user, leaving only user 2's stories.
            Assert.Equal(MarchStories, Titles(Filter(module, "Year=2020&UserId=2")));
            // Lets Registered Users add articles on this module.
            site.Sql("INSERT INTO [LanraVexNews_Permissions] ([PortalID], [ModuleID], [RoleName], [PermissionName]) VALUES (0, " + module + ", 'Registered Users', 'AddArticleToAll')");
            Browser writer = site.Browse().SignIn("w3", "pw");
            // The add link shows only on the signed-in writer's own profile.
            Assert.DoesNotContain("view=add", writer.Get("/Default.aspx?tabid=" + module + "&UserId=2").Html);
            Assert.Contains("view=add", writer.Get("/Default.aspx?tabid=" + module + "&UserId=3").Html);
        }

        [Fact]
        public void FiltersInARowEachShowTheirOwnList()
        {
            int module = site.AddModule();
            // One browser for all requests, so any state it carries must not leak one filter's
            // list into the next.
            Browser browser = site.Browse();

            Assert.Equal(MarchStories, Titles(Filter(module, "TagIDQS=21", browser)));
            Assert.Equal(new[] { "Charlie story" }, Titles(Filter(module, "TagIDQS=22", browser)));
            Assert.Equal(new[] { "Charlie story" }, Titles(Filter(module, "AuthorIDQS=3", browser)));
            Assert.Equal(new[] { "Delta story" }, Titles(Filter(module, "AuthorIDQS=1", browser)));
            // Back on the plain page, all four stories are listed.
            Assert.Equal(4, Titles(browser.Get("/Default.aspx?tabid=" + module)).Count);
        }

        [Fact]
        public void BadOrUnknownIdsGiveAnEmptyList()
        {
            int module = site.AddModule();
            int archive = site.AddModule("ArticleDisplayControl=1");

            // Non-numeric ids, ids with no rows, an impossible date (day 40, month 13) and a
            // non-numeric month.
            foreach (string query in new[] { "TagIDQS=x", "TagIDQS=99", "AuthorIDQS=x", "AuthorIDQS=99", "AuthorGrpIDQS=99", "Date=40-13-2020", "Month=x" })
            {
                Browser page = Filter(module, query);
                // The list panel still renders, just empty.
                Assert.Contains("pnlListArticles", page.Html);
                Assert.Empty(Titles(page));
            }
            Assert.Empty(Titles(site.Browse().Get("/Default.aspx?tabid=" + archive + "&Event=" + archive + "&New=99")));
            // group_concat gives NULL when the log has no row, so the check passes only if no
            // message was logged at all.
            Assert.Null(site.Sql("SELECT group_concat([Message]) FROM [LanraVexNews_Log]") as string);
        }
    }
}
