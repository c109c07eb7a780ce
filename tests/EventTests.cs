using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>
    /// The site with one event article (id 10) of two dates: the first has a sign-up, the second its own text; and a
    /// registered user jane (password admin).
    /// </summary>
    public sealed class EventSite : Site
    {
        public EventSite()
        {
            Sql("DELETE FROM [LanraVexNews_ArticleCategories]; DELETE FROM [LanraVexNews_Articles];" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [Summary], [Article], [PublishDate], [EventArticle]) VALUES " +
                "(10, 0, 1, 'Harbour fair', 'Stalls', '&lt;p&gt;Fair text&lt;/p&gt;', datetime('now', '-1 days'), 1);" +
                "INSERT INTO [LanraVexNews_Events] ([RecurringID], [ArticleID], [StartDate], [EndDate], [Article]) VALUES " +
                "(1, 10, '2099-05-01 10:00:00', '2099-05-01 18:00:00', NULL), (2, 10, '2099-06-01 10:00:00', '2099-06-02 18:00:00', '&lt;p&gt;June text&lt;/p&gt;');" +
                "UPDATE [LanraVexNews_Events] SET [EventType] = 1 WHERE [RecurringID] = 1;" +
                "INSERT INTO [Users] ([UserID], [PortalID], [Username], [FirstName], [LastName], [DisplayName], [Email], [PasswordSalt], [PasswordHash], [IsSuperUser]) " +
                "SELECT 2, 0, 'jane', 'Jane', 'Doe', 'Jane', 'jane@localhost', [PasswordSalt], [PasswordHash], 0 FROM [Users] WHERE [UserID] = 1;" +
                "INSERT INTO [UserRoles] ([UserID], [RoleID]) VALUES (2, 1);");
        }
    }

    public class EventTests : IClassFixture<EventSite>
    {
        private readonly EventSite site;

        public EventTests(EventSite site)
        {
            this.site = site;
        }

        /// <summary>A module listing only events, with the given portal settings (name=value).</summary>
        private int AddModule(params string[] portalSettings)
        {
            string sql = "INSERT INTO [LanraVexNews_ModuleSettings] VALUES (@id, 'ShowOnlyEvents', 'True');";
            foreach (string setting in portalSettings)
            {
                sql += "INSERT OR REPLACE INTO [LanraVexNews_PortalSettings] VALUES (0, '" + setting.Replace("=", "', '") + "');";
            }
            return site.AddModuleWithSql(sql);
        }

        private string ArticleUrl(int tab, int rid)
        {
            return "/Default.aspx?tabid=" + tab + "&ArticlesID=10&AID=" + tab + "&RID=" + rid;
        }

        [Fact]
        public void EachDateIsListedAndOpensWithItsOwnDateAndText()
        {
            int tab = AddModule();
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab);
            Assert.Contains("5/1/2099 10:00 AM", page.Html);
            string link = WebUtility.HtmlDecode(Regex.Match(page.Html, "<a href=\"([^\"]*RID=2[^\"]*)\">Harbour fair</a>").Groups[1].Value);

            page.Get(link);

            Assert.Contains("6/1/2099 10:00 AM</span> <span class=\"edn_eventEndDate\">6/2/2099 6:00 PM", page.Html);
            Assert.Contains("<p>June text</p>", page.Html);
            Assert.DoesNotContain("Fair text", page.Html);
            Assert.Contains("<p>Fair text</p>", page.Get(ArticleUrl(tab, 1)).Html);
        }

        [Fact]
        public void SignedInUsersAnswerIsStoredThroughTheHandlerAndShownChecked()
        {
            int tab = AddModule();
            Browser page = site.Browse().SignIn("jane", "admin").Get(ArticleUrl(tab, 1));
            Match radio = Regex.Match(page.Html, "value='2' data-serviceurl='([^']*)'[^>]*data-permalink='([^'#]*)");

            page.PostTo(radio.Groups[1].Value + WebUtility.HtmlDecode(radio.Groups[2].Value), new Dictionary<string, string> { { "status", "2" } });

            Assert.Equal("{\"status\":2}", page.Html);
            Assert.Contains("value='2' checked='checked'", page.Get(ArticleUrl(tab, 1)).Html);
            Assert.Equal(2L, site.Sql("SELECT [Status] FROM [LanraVexNews_EventRegistrations] WHERE [UserID] = 2 AND [RecurringID] = 1"));
        }
    }
}
