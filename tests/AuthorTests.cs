using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>The author's block in an opened article (the seed's administrator profile) and "contact the author".</summary>
    public class AuthorTests : IClassFixture<Site>
    {
        /// <summary>
        /// Shared by the tests of the class; rows they add, such as users 7 and 8, stay for the
        /// later tests.
        /// </summary>
        private readonly Site site;

        public AuthorTests(Site site)
        {
            this.site = site;
        }

        private static string OpenArticle(int tab)
        {
            // Always article 1, with the tab id repeated as AID.
            return "/Default.aspx?tabid=" + tab + "&ArticlesID=1&AID=" + tab;
        }

        private int AddModule(params string[] settings)
        {
            string sql = "INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (@id, 'ShowAuthorsProfile', 'True');";
            foreach (string setting in settings)
            {
                sql += "INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (@id, '" + setting + "', 'True');";
            }
            return site.AddModuleWithSql(sql);
        }

        private string[] Mails()
        {
            // The path of the main database file; the Mail folder sits in the same directory.
            string db = (string)site.Sql("SELECT [file] FROM pragma_database_list WHERE [name] = 'main'");
            return Directory.GetFiles(Path.Combine(Path.GetDirectoryName(db), "Mail"), "*.eml");
        }

        /// <summary>Posts the contact form of the article's module with the address the [author:contact] link holds.</summary>
        private static Browser Send(Browser page, int tab, string email, string message, string address = null, bool agreed = false)
        {
            // The ASP.NET naming prefix of the module's controls; the tab number works here
            // because it is also the module id.
            string prefix = "dnn$ctr" + tab + "$ViewLanraVexNews$";
            var fields = new Dictionary<string, string>
            {
                { prefix + "hfContactFormID", address ?? Regex.Match(page.Html, "openSimpleModalFromIframe_" + tab + "\\('([^']*)'").Groups[1].Value },
                { prefix + "tbContactFormYourName", "Mira Visitor" },
                { prefix + "tbContactFormYourEmail", email },
                { prefix + "tbContactFormSubject", "About the ferry" },
                { prefix + "tbContactFormMessage", message },
                { prefix + "btnSendContactEmail", "Send" },
            };
            if (agreed)
            {
                // An unchecked box posts nothing, so the field is only added when agreed.
                fields[prefix + "cbContactFormTermsAndConditionsAgreement"] = "on";
            }
            // Post leaves its answer in the Browser passed in, which is why callers may go on
            // reading page.
            return page.Post(fields);
        }

        [Fact]
        public void ArticleShowsItsAuthorsNameProfileImageAndLinksOrTheAuthorOfTheUrl()
        {
            int tab = AddModule();
            // User 7 with a profile text, asked for later through &authorid=7 instead of the
            // article's own author.
            site.Sql("INSERT INTO [Users] ([UserID], [PortalID], [Username], [DisplayName], [Email], [PasswordSalt], [PasswordHash]) VALUES (7, 0, 'noor', 'Noor Writer', 'noor@localhost', 's', 'h');" +
                "INSERT INTO [LanraVexNews_AuthorProfile] ([UserID], [PortalID], [Profile]) VALUES (7, 0, 'Covers the harbour.');");
            Browser page = site.Browse().Get(OpenArticle(tab));
            // The inner HTML of the author box, taken non-greedily up to the first closing pair of
            // divs; Singleline lets the match span lines.
            string box = Regex.Match(page.Html, "<div class=\"edn_authorBox\">(.*?)</div>\\s*</div>", RegexOptions.Singleline).Groups[1].Value;

            Assert.Contains("<p>Writes the news of this site.</p>", box);
            // The author's name links to the author list with the module number as Event.
            Assert.Contains("&Event=" + tab + "&AuthorIDQS=1&AuthorName=Administrator&SRC\">Administrator</a>", box);
            Assert.Contains(">Contact the author</a>", box);
            string image = Regex.Match(box, "<img alt=\"Administrator\" src=\"([^\"]+)\"").Groups[1].Value;
            // The profile image address must be served.
            Assert.Equal(HttpStatusCode.OK, site.Browse().Get(image).Status);
            Assert.Contains("Noor Writer", site.Browse().Get(OpenArticle(tab) + "&authorid=7").Html);
        }

        [Fact]
        public void ContactMessageArrivesAsAMailToTheAuthor()
        {
            int tab = AddModule();
            Browser page = site.Browse().Get(OpenArticle(tab));
            // The count before sending; the new mail is expected as the next file.
            int before = Mails().Length;

            Send(page, tab, "mira@example.org", "When does the ferry sail?");

            // A confirmation replaces the form when the mail was sent.
            Assert.Contains("your message has been sent to the author", page.Html);
            Assert.Equal(before + 1, Mails().Length);
            string mail = File.ReadAllText(Mails()[before]);
            // The mail goes to the administrator's address and carries the message and the
            // sender's address.
            Assert.Matches("(?m)^To: admin@localhost", mail);
            Assert.Contains("When does the ferry sail?", mail);
            Assert.Contains("mira@example.org", mail);
        }

        [Fact]
        public void EmptyMessageBadSenderUnagreedTermsOrAPlainAddressSendNothing()
        {
            // This module requires agreeing to the terms and conditions.
            int tab = AddModule("ContactFormTermsAndConditionsAgreement");
            int before = Mails().Length;

            Browser empty = Send(site.Browse().Get(OpenArticle(tab)), tab, "mira@example.org", "", agreed: true);
            Browser badSender = Send(site.Browse().Get(OpenArticle(tab)), tab, "mira-at-example", "Hello", agreed: true);
            Browser unagreed = Send(site.Browse().Get(OpenArticle(tab)), tab, "mira@example.org", "Hello");
            // A value written into the hidden field instead of the one the page holds; the form is
            // valid and agreed, yet no mail is sent.
            Browser plain = Send(site.Browse().Get(OpenArticle(tab)), tab, "mira@example.org", "Hello", "bWlyYUBleGFtcGxlLm9yZw==", true);

            // None of the four posts produced a mail.
            Assert.Equal(before, Mails().Length);
            // Each refusal shows its own validator, rendered in red.
            Assert.Matches("rfvPleaseMessage\"[^>]*style=\"color:Red;\">Please enter a message", empty.Html);
            Assert.Matches("revValidEmail\"[^>]*style=\"color:Red;\">", badSender.Html);
            Assert.Matches("cvContactFormTermsAndConditionsAgreement\"[^>]*style=\"color:Red;\">", unagreed.Html);
            Assert.DoesNotContain("sent to the author", plain.Html);
        }

        [Fact]
        public void WebsiteLinkReadsOpenLinksInPageRefusedCaptchaSaysWhyAndTheAppIdAloneReachesFacebook()
        {
            string db = (string)site.Sql("SELECT [file] FROM pragma_database_list WHERE [name] = 'main'");
            // The database sits one folder below the site root, so this reaches the module's
            // template folders.
            string theme = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(db)), "DesktopModules", "LanraVexNews", "Templates", "WebsiteLink");
            Directory.CreateDirectory(theme);
            // A details template with only the website link and contact tokens.
            File.WriteAllText(Path.Combine(theme, "ArticleDetails.html"), "[ArticleContent][author:websitelink][author:contact][/ArticleContent]");
            // Two modules: tab asks for a captcha on the contact form, other does not.
            int tab = AddModule("ContactFormEnableCaptcha"), other = AddModule();
            // Tab gets Facebook comments and a FacebookUserID; other shares the WebsiteLink
            // template and opens its links on tab's page through "tab-tab".
            site.Sql("INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (" + tab + ", 'TemplatesFolderDetails', 'WebsiteLink'), (" + tab + ", 'CommentsSource', 'Facebook'), (" + tab + ", 'FacebookUserID', '55555'), " +
                "(" + other + ", 'TemplatesFolderDetails', 'WebsiteLink'), (" + other + ", 'OpenLinksInPage', '" + tab + "-" + tab + "');" +
                "INSERT INTO [LanraVexNews_PortalSettings] ([PortalID], [SettingName], [SettingValue]) VALUES (0, 'GoogleRecaptchaSiteKey', 'site-key'), (0, 'GoogleRecaptchaSecretKey', 'secret-key');");
            Browser page = site.Browse().Get(OpenArticle(tab));

            // The administrator has no website, so the link leads to the module's author page with
            // authorid and authorname.
            Assert.Contains("<a href=\"/Default.aspx?tabid=" + tab + "&mid=" + tab + "&authorid=1&authorname=Administrator\"", page.Html);
            // The other module's author link points at tab's page, as its OpenLinksInPage setting
            // asks.
            Assert.Contains("<a href=\"/Default.aspx?tabid=" + tab + "&mid=", site.Browse().Get(OpenArticle(other)).Html);
            // The FacebookUserID value is written as the app id, and no empty app id of 0 appears.
            Assert.Contains("<meta property=\"fb:app_id\" content=\"55555\"", page.Html);
            Assert.DoesNotContain("appId=0", page.Html);
            site.Sql("INSERT INTO [Users] ([UserID], [PortalID], [Username], [DisplayName], [Email], [PasswordSalt], [PasswordHash]) VALUES (8, 0, 'ann', 'Ann \"Skipper\" Lee', 'ann@localhost', 's', 'h');" +
                "INSERT INTO [LanraVexNews_AuthorProfile] ([UserID], [PortalID], [Website], [WebsiteUseDefaultPage]) VALUES (8, 0, 'https://ann.example/?a=1&b=2', 1);");
            // User 8 has a website and asks for it to be used, so the link goes there, with the
            // address and the display name HTML-encoded.
            Assert.Contains("<a href=\"https://ann.example/?a=1&amp;b=2\" target=\"_blank\">Ann &quot;Skipper&quot; Lee</a>", site.Browse().Get(OpenArticle(tab) + "&authorid=8").Html);
            // With the captcha on and no response posted, the form tells why it refused.
            Assert.Matches("cvContactFormCaptcha\"[^>]*>Please confirm that you are not a robot.<", Send(page, tab, "mira@example.org", "Hello").Html);
        }
    }
}
