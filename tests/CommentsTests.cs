/*
 * Sets up a site with a second registered user, notifications by mail and DNN together, and
 * captcha keys, then exercises comments through the pages. Article adds a module with the given
 * "Name=Value" settings on its own tab and a new article, and each test works on the URL it
 * returns. Helpers post to the module's comment controls, found by their control prefix, and read
 * the shown comments as "level:author:text" strings, while stored rows, journal entries,
 * notifications and mail files are checked directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>The site with a second user (jane / admin, registered), reCAPTCHA keys and mail and DNN notifications on.</summary>
    public sealed class CommentSite : Site
    {
        /// <summary>
        /// Jane copies the administrator's salt and hash, so she signs in with the same password;
        /// role 1 makes her a registered user.
        /// </summary>
        public CommentSite()
        {
            Sql("INSERT INTO [Users] ([UserID], [PortalID], [Username], [DisplayName], [Email], [PasswordSalt], [PasswordHash]) SELECT 2, 0, 'jane', 'Jane', 'jane@localhost', [PasswordSalt], [PasswordHash] FROM [Users] WHERE [UserID] = 1;" +
                "INSERT INTO [UserRoles] ([UserID], [RoleID]) VALUES (2, 1);" +
                "INSERT INTO [LanraVexNews_PortalSettings] ([PortalID], [SettingName], [SettingValue]) VALUES (0, 'NotificationProvider', 'Both'), (0, 'GoogleRecaptchaSiteKey', 'site-key'), (0, 'GoogleRecaptchaSecretKey', 'secret-key');");
        }

        /// <summary>A module with the settings on its own tab and an article of its own; returns the article's URL.</summary>
        public string Article(string title, params string[] settings)
        {
            // Each setting is split at '=' into name and value, for example "CommentsPageSize=2"
            // becomes 'CommentsPageSize', '2'; text after a second '=' is dropped. With no
            // settings the module is added without any setting rows.
            int tab = AddModuleWithSql(string.Concat(settings.Select(setting => setting.Split('=')).Select(pair =>
                "INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (@id, '" + pair[0] + "', '" + pair[1] + "');")));
            // The article is published yesterday, so it is visible at once; last_insert_rowid
            // returns its new id.
            object id = Sql("INSERT INTO [LanraVexNews_Articles] ([PortalID], [UserID], [Title], [Summary], [Article], [PublishDate]) VALUES (0, 1, '" + title + "', 's', 't', datetime('now', '-1 days')); SELECT last_insert_rowid();");
            return "/Default.aspx?tabid=" + tab + "&ArticlesID=" + id + "&AID=" + tab;
        }
    }

    public class CommentsTests : IClassFixture<CommentSite>
    {
        private readonly CommentSite site;

        public CommentsTests(CommentSite site)
        {
            this.site = site;
        }

        private static string Control(Browser page, string id)
        {
            // The first module control prefix found in the page, such as
            // "dnn$ctr12$ViewLanraVexNews$", followed by the control id; with no module on the
            // page only the id is returned.
            return Regex.Match(page.Html, "dnn\\$ctr\\d+\\$ViewLanraVexNews\\$").Value + id;
        }

        private static Browser Add(Browser page, string comment, string name = "", string email = "", string captcha = "")
        {
            // Posts the text, name, email and captcha response, and clicks the add button through
            // the second argument.
            return page.Post(new Dictionary<string, string> { { Control(page, "tbAddComment"), comment }, { Control(page, "tbAddCommentName"), name }, { Control(page, "tbAddCommentEmail"), email }, { Control(page, "hfCommentsFormCaptchaResponse"), captcha } }, Control(page, "lbAddComment"));
        }

        private static Browser Command(Browser page, int item, string command, string field = null, string value = null)
        {
            // Rows of the comment list are named ctl00, ctl01 and so on, so item 1 gives the
            // prefix of the second shown comment.
            string prefix = Control(page, "dlComments$ctl0" + item + "$");
            // Clicks the command button of that row, sending one extra field only when one is
            // given, such as the edited text.
            return page.Post(field == null ? new Dictionary<string, string>() : new Dictionary<string, string> { { prefix + field, value } }, prefix + command);
        }

        private static string[] Comments(Browser page)
        {
            // Each comment becomes level, author and text, with paragraph tags removed; top-level
            // comments have no level number, so they read like ":Ann:Nice pier", and a reply reads
            // "1:Administrator:Thanks".
            return Regex.Matches(page.Html, "lanravexnews-commentLevel(\\d*)\">.*?edn_commentAuthor\">([^<]*)</span>.*?</span>(.*?)</div>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => m.Groups[1].Value + ":" + m.Groups[2].Value + ":" + Regex.Replace(m.Groups[3].Value, "</?p>", "")).ToArray();
        }

        [Fact]
        public void VisitorCommentsAdministratorRepliesEditsVotesAndDeletes()
        {
            // Threading, comment rating and journal entries are on for this article.
            string url = site.Article("Pier story", "ShowThreadedComments=True", "ShowCommentsRating=True", "EnableJournalComment=True");
            Browser visitor = site.Browse().Get(url);
            Assert.Contains("Leave a comment", visitor.Html);

            // The bold tag is removed before the comment is shown.
            Assert.Equal(new[] { ":Ann:Nice pier" }, Comments(Add(visitor, "Nice <b>pier</b>", "Ann", "ann@example.com")));
            // An anonymous visitor gets no edit button.
            Assert.DoesNotContain("lbEditComment", visitor.Html);

            Browser admin = site.Browse().SignIn("admin", "admin").Get(url);
            // The reply button on Ann's comment prepares the form, and the next add becomes a
            // level 1 reply.
            Assert.Contains("Reply to the comment of Ann", Command(admin, 0, "lbReplayToComment").Html);
            Assert.Equal(new[] { ":Ann:Nice pier", "1:Administrator:Thanks" }, Comments(Add(admin, "Thanks")));
            // Commenting as the administrator wrote one journal entry titled with the article.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM [Journal] WHERE [Title] = 'Pier story' AND [UserID] = 1"));

            Assert.Contains("txtEditComment", Command(admin, 1, "lbEditComment").Html);
            // Editing also removes the markup.
            Assert.Equal("1:Administrator:Thanks a lot", Comments(Command(admin, 1, "lbUpdateComment", "txtEditComment", "Thanks a <b>lot</b>"))[1]);
            // Votes up and then down on the reply; after both clicks the down count still reads 0.
            Assert.Contains("lblCommentVotesUp_1\">1<", Command(admin, 1, "lbCommentVotesUp").Html);
            Assert.Contains("lblCommentVotesDown_1\">0<", Command(admin, 1, "lbCommentVotesDown").Html);

            // Deleting a comment that has a reply leaves a placeholder text, and the reply stays.
            Assert.Equal(new[] { ":Ann:This comment has been deleted.", "1:Administrator:Thanks a lot" }, Comments(Command(admin, 0, "lbDeleteComment")));
            // Deleting the reply removes it completely, and only the placeholder of the first
            // comment is left.
            Assert.Equal(new[] { ":Ann:This comment has been deleted." }, Comments(Command(admin, 1, "lbDeleteComment")));
            // group_concat over no rows gives NULL, so this holds only when nothing was logged.
            Assert.Null(site.Sql("SELECT group_concat([Message]) FROM [LanraVexNews_Log]") as string);
        }

        [Fact]
        public void LoadMoreShowsTheNextThreadsUntilAllAreShown()
        {
            string url = site.Article("Quay story", "ShowThreadedComments=True", "CommentsPageSize=2");
            string article = Regex.Match(url, "ArticlesID=(\\d+)").Groups[1].Value;
            // Four comments written 0 to 3 minutes ahead; the last one (904, "c3") is a level 1
            // reply to 903 ("c2"), so there are three threads.
            site.Sql("INSERT INTO [LanraVexNews_Comments] ([CommentID], [ArticleID], [PortalID], [AnonymName], [Comment], [DateAdded], [ParentId], [ReplayLevel]) VALUES " + string.Join(",",
                Enumerable.Range(0, 4).Select(n => "(" + (901 + n) + ", " + article + ", 0, 'V" + n + "', 'c" + n + "', datetime('now', '" + n + " minutes'), " + (n == 3 ? "903, 1)" : "NULL, 0)"))));
            Browser admin = site.Browse().SignIn("admin", "admin").Get(url);
            // With a page size of two threads the newest threads come first, c2 together with its
            // reply, then c1.
            Assert.Equal(new[] { ":V2:c2", "1:V3:c3", ":V1:c1" }, Comments(admin));

            Browser more = admin.Post(new Dictionary<string, string>(), Control(admin, "lbLoadMoreComments"));
            // Loading more adds the last thread, and the button goes once no thread is left.
            Assert.Equal(new[] { ":V2:c2", "1:V3:c3", ":V1:c1", ":V0:c0" }, Comments(more));
            Assert.DoesNotContain("lbLoadMoreComments", more.Html);
            // After deleting the reply, three comments remain and the button does not come back.
            Assert.DoesNotContain("lbLoadMoreComments", Command(more, 1, "lbDeleteComment").Html);
            Assert.Equal(3, Comments(more).Length);
        }

        [Fact]
        public void FacebookAndDisqusWriteTheirEmbedsForTheArticle()
        {
            string facebook = site.Browse().Get(site.Article("Fb story", "CommentsSource=Facebook", "FacebookID=4321")).Html;
            Browser disqus = site.Browse().Get(site.Article("Dq story", "CommentsSource=Disqus", "DisqusID=harbour"));
            // The article id as it appears in the opened URL, which the Disqus identifier must
            // carry.
            string id = Regex.Match(disqus.Url, "ArticlesID=(\\d+)").Groups[1].Value;

            // The FacebookID setting serves as the admin id and as the SDK's app id, and the
            // comments box points at the article's address.
            Assert.Matches("<meta property=\"fb:admins\" content=\"4321\"", facebook);
            Assert.Matches("sdk.js#xfbml=1&appId=4321", facebook);
            Assert.Matches("<div class=\"fb-comments\" data-href=\"[^\"]*ArticlesID=\\d+", facebook);
            Assert.Contains("var disqus_shortname = 'harbour';", disqus.Html);
            Assert.Contains("var disqus_identifier = 'article" + id + "';", disqus.Html);
            Assert.Contains(".disqus.com/count.js", disqus.Html);
            // Neither external comment source renders the module's own add button.
            Assert.DoesNotContain("lbAddComment", facebook + disqus.Html);
        }

        [Fact]
        public void OnlyPermittedUsersCommentAndOnlyTheAuthorOrAModeratorEdits()
        {
            string url = site.Article("Dock story");
            int tab = int.Parse(Regex.Match(url, "tabid=(\\d+)").Groups[1].Value);
            // Only Registered Users may comment on this module.
            site.Sql("INSERT INTO [LanraVexNews_Permissions] ([PortalID], [ModuleID], [RoleName], [PermissionName]) VALUES (0, " + tab + ", 'Registered Users', 'AllowToComment')");
            Browser visitor = site.Browse().Get(url);
            // A visitor is asked to log in and gets no form.
            Assert.Contains("Please <a href=\"/Login.aspx?returnurl=", visitor.Html);
            Assert.DoesNotContain("lbAddComment", visitor.Html);

            Browser jane = site.Browse().SignIn("jane", "admin").Get(url);
            // A signed-in user is not asked for a name.
            Assert.DoesNotContain("$tbAddCommentName\"", jane.Html);
            Add(site.Browse().SignIn("admin", "admin").Get(url), "From the admin");
            // The newest comment is listed first.
            Assert.Equal(new[] { ":Jane:From Jane", ":Administrator:From the admin" }, Comments(Add(jane, "From Jane")));
            // Jane may edit only her own comment (row 0), and may neither edit nor delete the
            // administrator's.
            Assert.Contains("ctl00_lbEditComment", jane.Html);
            Assert.DoesNotContain("ctl01_lbEditComment", jane.Html);
            Assert.DoesNotContain("ctl01_lbDeleteComment", jane.Html);

            // With comments closed, the written ones are still shown and a notice replaces the
            // form.
            string closed = site.Browse().Get(site.Article("Closed story", "AllowComments=False", "ShowWrittenComments=True")).Html;
            Assert.Contains("Comments are closed.", closed);
            Assert.DoesNotContain("lbAddComment", closed);
        }

        [Fact]
        public void CommentToApproveIsHiddenNotifiedAndMailed()
        {
            // This module holds new comments for approval.
            Browser visitor = Add(site.Browse().Get(site.Article("Approval story", "ApproveComments=True")), "Please approve", "Bo", "bo@example.com");

            Assert.Contains("Your comment will be shown after it is approved.", visitor.Html);
            Assert.Empty(Comments(visitor));
            // Stored, but marked as not approved.
            Assert.False((bool)site.Sql("SELECT [Approved] FROM [LanraVexNews_Comments] WHERE [Comment] = 'Please approve'"));
            // The notification goes to user 1, the administrator.
            Assert.Equal("1", site.Sql("SELECT [ToUserIDs] FROM [Notifications] WHERE [Subject] = 'A comment on Approval story waits for approval'"));
            // Exactly one mail file mentions the article, and it goes to the administrator.
            string mail = Directory.GetFiles(site.MailFolder).Select(File.ReadAllText).Single(text => text.Contains("Approval story"));
            Assert.Contains("To: admin@localhost", mail);
            Assert.Contains("Please approve", mail);
        }

        [Fact]
        public void EmptyCommentMissingNameBadEmailAndWrongCaptchaStoreNothing()
        {
            Browser page = site.Browse().Get(site.Article("Captcha story", "EnableCAPTCHA=True"));
            // A blank comment, no name and a malformed email, posted together.
            Add(page, " ", "", "not-a-mail");
            Assert.Contains("lblAddCommentError\" class=\"lanravexnews-error\">", page.Html);
            Assert.Contains("lblAddCommentNameError\" class=\"lanravexnews-error\">", page.Html);
            Assert.Contains("lblAddCommentEmailValid\" class=\"lanravexnews-error\">", page.Html);
            // The "email required" message stays hidden, since an email was given.
            Assert.Contains("lblAddCommentEmailError\" class=\"lanravexnews-error\" style=\"display:none\"", page.Html);

            // Otherwise valid input without a captcha response is refused and stored nowhere.
            Assert.Contains("lblCaptchaError", Add(page, "Robot?", "Cy", "cy@example.com").Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM [LanraVexNews_Comments] WHERE [AnonymName] = 'Cy'"));
            // With a captcha response posted, the same comment is stored and shown.
            Assert.Equal(new[] { ":Cy:Human" }, Comments(Add(page, "Human", "Cy", "cy@example.com", "answer")));
        }
    }
}
