/*
 * Drives the event features end to end through HTTP requests against a seeded site and checks both
 * the returned HTML and the database rows. The features covered are listing and opening each date
 * of an event, list-mode links, a signed-in user's sign-up status, visitor registration forms with
 * custom fields, prices with tax, and registration rules. EventSite seeds everything once, and
 * xUnit's IClassFixture shares that one instance and database across all tests here. Registrations
 * therefore pile up between tests, which is why later queries select rows by e-mail or first name.
 * The helpers AddModule, ArticleUrl, Field and Register build the module, URLs and form posts that
 * the tests reuse.
 */
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>
    /// The site with one event article (id 10) of two dates: the first has a sign-up, the second its own text; and a
    /// registered user jane (password admin); article 11's and 13's dates have registration forms of custom fields.
    /// </summary>
    public sealed class EventSite : Site
    {
        public EventSite()
        {
            // The delete empties the articles the base Site seeded, so event-only lists show just
            // these. Article 10 has date 1 with NULL text (falls back to the article) and date 2
            // with its own text; only date 1 gets EventType 1, which the sign-up tests open. User
            // 2 copies user 1's salt and hash, so it shares user 1's password. Template 5 has
            // Company (required) plus Country and City drop-downs, where each city's
            // ParentElementID points to its country. Article 12 has a fixed-price date (RID 4) and
            // a per-attendee date (RID 5). Template 6 mixes other control types.
            Sql("DELETE FROM [LanraVexNews_ArticleCategories]; DELETE FROM [LanraVexNews_Articles];" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [Summary], [Article], [PublishDate], [EventArticle]) VALUES " +
                "(10, 0, 1, 'Harbour fair', 'Stalls', '&lt;p&gt;Fair text&lt;/p&gt;', datetime('now', '-1 days'), 1);" +
                "INSERT INTO [LanraVexNews_Events] ([RecurringID], [ArticleID], [StartDate], [EndDate], [Article]) VALUES " +
                "(1, 10, '2099-05-01 10:00:00', '2099-05-01 18:00:00', NULL), (2, 10, '2099-06-01 10:00:00', '2099-06-02 18:00:00', '&lt;p&gt;June text&lt;/p&gt;');" +
                "UPDATE [LanraVexNews_Events] SET [EventType] = 1 WHERE [RecurringID] = 1;" +
                "INSERT INTO [Users] ([UserID], [PortalID], [Username], [FirstName], [LastName], [DisplayName], [Email], [PasswordSalt], [PasswordHash], [IsSuperUser]) " +
                "SELECT 2, 0, 'jane', 'Jane', 'Doe', 'Jane', 'jane@localhost', [PasswordSalt], [PasswordHash], 0 FROM [Users] WHERE [UserID] = 1;" +
                "INSERT INTO [UserRoles] ([UserID], [RoleID]) VALUES (2, 1);" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [PublishDate], [EventArticle]) VALUES (11, 0, 1, 'Ferry day', datetime('now', '-1 days'), 1);" +
                "INSERT INTO [LanraVexNews_Events] ([RecurringID], [ArticleID], [StartDate], [EndDate], [EventType], [RegistrationCFtemplateID]) VALUES (3, 11, '2099-07-01 10:00:00', '2099-07-01 18:00:00', 1, 5);" +
                "INSERT INTO [LanraVexNews_CustomFields] ([CustomFieldID], [TemplateGroupID], [ControlTypeID], [Label], [IsRequired], [Position]) VALUES (1, 5, 1, 'Company', 1, 1), (2, 5, 20, 'Country', 0, 2), (3, 5, 20, 'City', 0, 3);" +
                "INSERT INTO [LanraVexNews_CustomFieldElements] ([FieldElementID], [CustomFieldID], [Text], [ParentElementID]) VALUES (1, 2, 'Norway', NULL), (2, 2, 'Chile', NULL), (3, 3, 'Bergen', 1), (4, 3, 'Valparaiso', 2);" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [PublishDate], [EventArticle]) VALUES (12, 0, 1, 'Paid cruise', datetime('now', '-1 days'), 1);" +
                "INSERT INTO [LanraVexNews_Events] ([RecurringID], [ArticleID], [StartDate], [EndDate], [EventType], [PaymentEnabled], [PaymentByType], [FixedPrice], [CostsPerAttendeeXML]) VALUES " +
                "(4, 12, '2099-08-01 10:00:00', '2099-08-01 18:00:00', 1, 1, 0, 20, NULL), (5, 12, '2099-09-01 10:00:00', '2099-09-01 18:00:00', 1, 1, 1, 0, " +
                "'<Costs><Attendee><Name>Adult</Name><Amount>30</Amount></Attendee><Attendee><Name>Child</Name><Amount>10</Amount></Attendee></Costs>');" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [PublishDate], [EventArticle]) VALUES (13, 0, 1, 'Boat show', datetime('now', '-1 days'), 1);" +
                "INSERT INTO [LanraVexNews_Events] ([RecurringID], [ArticleID], [StartDate], [EndDate], [EventType], [RegistrationCFtemplateID]) VALUES (6, 13, '2099-10-01 10:00:00', '2099-10-01 18:00:00', 1, 6);" +
                "INSERT INTO [LanraVexNews_CustomFields] ([CustomFieldID], [TemplateGroupID], [ControlTypeID], [Label], [IsRequired], [Position]) VALUES " +
                "(10, 6, 11, 'Arrival', 0, 1), (11, 6, 21, 'Parking', 0, 2), (12, 6, 22, 'Colour', 0, 3), (13, 6, 24, 'Plan', 0, 4), (14, 6, 7, 'Notes', 0, 5), (15, 6, 24, 'Photo', 0, 6);" +
                "INSERT INTO [LanraVexNews_CustomFieldElements] ([FieldElementID], [CustomFieldID], [Text]) VALUES (10, 11, 'Yes'), (11, 11, 'No'), (12, 12, 'Red'), (13, 12, 'Blue');");
        }
    }

    /// <summary>
    /// Each test creates its own module, so lists and settings don't collide, but portal settings
    /// and registrations persist in the shared site.
    /// </summary>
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
            // Every module built here lists only event articles; the caller's portal settings are
            // appended to the same SQL batch.
            string sql = "INSERT INTO [LanraVexNews_ModuleSettings] VALUES (@id, 'ShowOnlyEvents', 'True');";
            foreach (string setting in portalSettings)
            {
                // Each "name=value" becomes a row for portal 0: "PaymentTaxRate=10" turns into
                // VALUES (0, 'PaymentTaxRate', '10'). INSERT OR REPLACE lets a later call
                // overwrite a setting an earlier test wrote, because portal settings outlive the
                // module.
                sql += "INSERT OR REPLACE INTO [LanraVexNews_PortalSettings] VALUES (0, '" + setting.Replace("=", "', '") + "');";
            }
            // Tests use the returned number both as tabid and as AID in their URLs.
            return site.AddModuleWithSql(sql);
        }

        private string ArticleUrl(int tab, int rid)
        {
            // Always article 10; rid chooses which of its dates is opened.
            return "/Default.aspx?tabid=" + tab + "&ArticlesID=10&AID=" + tab + "&RID=" + rid;
        }

        [Fact]
        public void EachDateIsListedAndOpensWithItsOwnDateAndText()
        {
            int tab = AddModule();
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab);
            // The list shows the first date's start in US month/day format.
            Assert.Contains("5/1/2099 10:00 AM", page.Html);
            // The link for date 2 is cut out of the list; HtmlDecode turns the encoded "&amp;"
            // separators back into "&" so the URL can be requested.
            string link = WebUtility.HtmlDecode(Regex.Match(page.Html, "<a href=\"([^\"]*RID=2[^\"]*)\">Harbour fair</a>").Groups[1].Value);

            page.Get(link);

            // The opened page shows date 2's own start and end, not the first date's.
            Assert.Contains("6/1/2099 10:00 AM</span> <span class=\"edn_eventEndDate\">6/2/2099 6:00 PM", page.Html);
            // Date 2's own text replaces the article text entirely.
            Assert.Contains("<p>June text</p>", page.Html);
            Assert.DoesNotContain("Fair text", page.Html);
            // Date 1 has NULL text, so the article's text shows instead.
            Assert.Contains("<p>Fair text</p>", page.Get(ArticleUrl(tab, 1)).Html);
            Assert.Contains("5/1/2099 10:00 AM", page.Get(ArticleUrl(tab, 99999)).Html); // an unknown date: the next one
            // page now holds the response for RID 99999, which fell back to date 1 and so also
            // shows the article text.
            Assert.Contains("<p>Fair text</p>", page.Html);
        }

        [Fact]
        public void InListModeADatesLinkShowsThatDateOnTop()
        {
            // OpenArticleLinkInListMode keeps a date's link inside the list instead of opening the
            // article view.
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + site.AddModuleWithSql("INSERT INTO [LanraVexNews_ModuleSettings] VALUES (@id, 'ShowOnlyEvents', 'True'), (@id, 'OpenArticleLinkInListMode', 'True');"));

            // The list HTML is kept because each Get replaces page.Html; both links below come
            // from this first list.
            string list = page.Html;
            page.Get(WebUtility.HtmlDecode(Regex.Match(list, "<a href=\"([^\"]*RID=1[^\"]*)\">Harbour fair</a>").Groups[1].Value));
            page.Get(WebUtility.HtmlDecode(Regex.Match(list, "<a href=\"([^\"]*RID=2[^\"]*)\">Harbour fair</a>").Groups[1].Value));

            // No article-view panel: the second date was shown in list mode.
            Assert.DoesNotContain("_pnlViewArticle", page.Html);
            // The first edn_eventDate on the page is June's, so the chosen date is shown on top.
            Assert.Equal("6/1/2099 10:00 AM", Regex.Match(page.Html, "edn_eventDate\">([^<]*)").Groups[1].Value);
        }

        [Fact]
        public void SignedInUsersAnswerIsStoredThroughTheHandlerAndShownChecked()
        {
            int tab = AddModule();
            // Signs in as user 2, whom the seed gave a row in role 1, and opens date 1, which has
            // the sign-up radios.
            Browser page = site.Browse().SignIn("jane", "admin").Get(ArticleUrl(tab, 1));
            // Group 1 is the radio's service URL and group 2 its permalink, cut off before any "#"
            // fragment.
            Match radio = Regex.Match(page.Html, "value='2' data-serviceurl='([^']*)'[^>]*data-permalink='([^'#]*)");

            // The permalink is still HTML-encoded in the attribute, so it is decoded before being
            // appended to the service URL.
            page.PostTo(radio.Groups[1].Value + WebUtility.HtmlDecode(radio.Groups[2].Value), new Dictionary<string, string> { { "status", "2" } });

            // The handler answers with the stored status as JSON.
            Assert.Equal("{\"status\":2}", page.Html);
            Assert.Contains("value='2' checked='checked'", page.Get(ArticleUrl(tab, 1)).Html);
            // SQLite returns integers as 64-bit values, hence the long 2L.
            Assert.Equal(2L, site.Sql("SELECT [Status] FROM [LanraVexNews_EventRegistrations] WHERE [UserID] = 2 AND [RecurringID] = 1"));
        }

        /// <summary>The form field whose name ends with the given control id.</summary>
        private static string Field(Browser page, string id)
        {
            // WebForms unique names join naming containers with "$", so the match anchors on "$"
            // plus the control id. An unmatched id yields an empty string rather than null.
            return Regex.Match(page.Html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"").Groups[1].Value;
        }

        /// <summary>Posts the registration form of a visitor with the given company (custom field 1) and other fields.</summary>
        private static Browser Register(Browser page, string company, params string[] fields)
        {
            // Custom field controls are named after template, field and control type:
            // "5_1_txtField" is field 1 (Company) of template 5. The button's own name/value pair
            // makes the post count as its click.
            var values = new Dictionary<string, string> { { Field(page, "tbxFirstName"), "Ann" }, { Field(page, "tbxLastName"), "Lee" }, { Field(page, "tbxEmail"), "ann@example.com" },
                { Field(page, "tbxNumberOfTickets"), "2" }, { Field(page, "5_1_txtField"), company }, { Field(page, "btnRegisterEvent"), "Register" } };
            for (int i = 0; i + 1 < fields.Length; i += 2) values[Field(page, fields[i])] = fields[i + 1];
            // Post updates the same Browser, so callers read the result from the page they passed
            // in.
            return page.Post(values);
        }

        [Fact]
        public void VisitorsRegistrationStoresTheFormAndItsCustomFieldValuesWithTheCascadingCity()
        {
            int tab = AddModule();
            // No RID, so article 11's only date (3) is opened.
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab + "&ArticlesID=11&AID=" + tab);
            // With no country chosen yet, no city options are listed.
            Assert.DoesNotContain(">Bergen<", page.Html);
            // Simulates the Country drop-down's auto-postback: element 1 (Norway) chosen, the
            // drop-down as event target, and field 2 recorded as the last one changed. Only cities
            // whose parent is element 1 should come back.
            page.Post(new Dictionary<string, string> { { Field(page, "5_2_ddlField"), "1" }, { Field(page, "hfLastSelectedIndexChanged"), "2" } }, Field(page, "5_2_ddlField"));
            Assert.Contains(">Bergen<", page.Html);
            Assert.DoesNotContain(">Valparaiso<", page.Html);

            // Company "Acme", country element 1, city element 3 (Bergen).
            Register(page, "Acme", "5_2_ddlField", "1", "5_3_ddlField", "3");

            Assert.Contains("Thank you", page.Html);
            // A visitor registration stores the posted details with 2 tickets, unpaid (0).
            Assert.Equal("Ann Lee ann@example.com 2 0", site.Sql("SELECT [FirstName] || ' ' || [LastName] || ' ' || [Email] || ' ' || [NumberOfTickets] || ' ' || [Paid] FROM [LanraVexNews_EventRegistrations] WHERE [RecurringID] = 3"));
            // Text answers go into Value and choices into FieldElementID; coalesce picks whichever
            // is set, giving "1:Acme,2:1,3:3".
            Assert.Equal("1:Acme,2:1,3:3", site.Sql("SELECT group_concat([CustomFieldID] || ':' || coalesce([Value], [FieldElementID]), ',') FROM (SELECT * FROM [LanraVexNews_EventRegistrationValues] ORDER BY [CustomFieldID])"));

            // article 13's form: a text area, a date that is none, a choice and a list left alone, a plan whose name has an encoded "/", no photo
            page.Get("/Default.aspx?tabid=" + tab + "&ArticlesID=13&AID=" + tab);
            // The Notes field (control type 7) renders as a textarea.
            Assert.Matches("<textarea[^>]*6_14_txtField", page.Html);
            // "soon" is not a date, so field 10 stores nothing. Parking and Colour are not posted
            // at all.
            var fields = new Dictionary<string, string> { { Field(page, "tbxFirstName"), "Di" }, { Field(page, "tbxLastName"), "Ek" }, { Field(page, "tbxEmail"), "di@example.com" },
                { Field(page, "6_10_txtDatePicker"), "soon" }, { Field(page, "6_14_txtField"), "Bring a map" }, { Field(page, "btnRegisterEvent"), "Register" } };
            // The upload triple is field name, file name and content; the file name carries an
            // encoded "/" that the stored name no longer has.
            page.Post(fields, "", new[] { Field(page, "6_13_fuField"), "Q1%2Fplan.txt", "plan" });
            Assert.Contains("Thank you", page.Html);
            // {0} is the registrant's e-mail; DateValue joins the coalesce so a stored date would
            // appear too.
            string values = "SELECT group_concat([CustomFieldID] || ':' || coalesce([Value], [FieldElementID], [DateValue]), ',') FROM (SELECT * FROM [LanraVexNews_EventRegistrationValues] "
                + "WHERE [EventRegistrationID] = (SELECT [EventRegistrationID] FROM [LanraVexNews_EventRegistrations] WHERE [Email] = '{0}') ORDER BY [CustomFieldID])";
            // Only the plan (13) and notes (14) rows exist: no date, no choices, no photo.
            Assert.Equal("13:Q1plan.txt,14:Bring a map", site.Sql(string.Format(values, "di@example.com")));

            // a file of a type not allowed is not kept
            page.Get("/Default.aspx?tabid=" + tab + "&ArticlesID=13&AID=" + tab);
            fields = new Dictionary<string, string> { { Field(page, "tbxFirstName"), "Ed" }, { Field(page, "tbxLastName"), "Ek" }, { Field(page, "tbxEmail"), "ed@example.com" }, { Field(page, "btnRegisterEvent"), "Register" } };
            // The same form with an .exe upload and nothing else besides the names and e-mail.
            page.Post(fields, "", new[] { Field(page, "6_13_fuField"), "tool.exe", "x" });
            // Sql returns object, hence the cast; no "13:" entry means the file's row was never
            // written.
            Assert.DoesNotContain("13:", (string)site.Sql(string.Format(values, "ed@example.com")));
        }

        [Fact]
        public void PriceWithTaxIsShownAndRegistrationsStoreTheAmountDueUnpaid()
        {
            // Portal-wide payment settings with a 10 % tax rate, which stay in place for later
            // modules.
            int tab = AddModule("PaymentEnabled=True", "PaymentType=PayPal", "PaymentTaxRate=10");
            // RID 4 has a fixed price of 20, so tax is 2 and the total 22.
            Browser page = site.Browse().Get("/Default.aspx?tabid=" + tab + "&ArticlesID=12&AID=" + tab + "&RID=4");
            Assert.Contains("Price: $20.00<br />Tax: $2.00<br />Total: $22.00", page.Html);
            // An image button's click posts name.x and name.y coordinates, which is how the post
            // below selects it.
            string payPal = Field(page, "imgBtnPayPal");

            page.Post(new Dictionary<string, string> { { Field(page, "tbxFirstName"), "Bo" }, { Field(page, "tbxLastName"), "Ek" }, { Field(page, "tbxEmail"), "bo@example.com" },
                { Field(page, "tbxNumberOfTickets"), "2" }, { payPal + ".x", "3" }, { payPal + ".y", "4" } });

            // Registration ends on the payment service's page, so page.Url holds the redirected
            // address.
            Assert.Contains("/paypal/webscr.aspx?", page.Url);
            Assert.Contains("not paid", page.Html);
            // Amount is 2 tickets × 22 = 44, and Paid stays 0 until payment is confirmed.
            Assert.Equal("44 0", site.Sql("SELECT [Amount] || ' ' || [Paid] FROM [LanraVexNews_EventRegistrations] WHERE [Email] = 'bo@example.com'"));

            // per-attendee prices: the posted choice of two adults and a child, less the 10 % from 3 attendees, with tax: (70 - 7) * 1.1
            site.Sql("UPDATE [LanraVexNews_Events] SET [PaymentByType] = 1, [AttendeesDiscount] = '<Discounts><discount starFromAttendees=\"3\" Amount=\"10\" discount=\"Percent\" /></Discounts>' WHERE [RecurringID] = 5");
            page.Get("/Default.aspx?tabid=" + tab + "&ArticlesID=12&AID=" + tab + "&RID=5");
            // The discount line is part of the page's registration transcript markup.
            Assert.Contains("<span class=\"registrationtranscriptvalue\"> - 10 %</span></div>'", page.Html);
            // costs [2,1] counts attendees per kind in the XML's order: 2 × 30 + 1 × 10 = 70;
            // three attendees earn the 10 %, so 70 − 7 = 63; with tax 63 × 1.1 = 69.3.
            page.Post(new Dictionary<string, string> { { Field(page, "tbxFirstName"), "Cy" }, { Field(page, "tbxLastName"), "Ek" },
                { Field(page, "tbxEmail"), "cy@example.com" }, { Field(page, "hfSelectedPayment"), "{'costs':[2,1]}" }, { payPal + ".x", "3" }, { payPal + ".y", "4" } });
            // Concatenating with '' turns the stored amount into text, so it compares as "69.3".
            Assert.Equal("69.3", site.Sql("SELECT [Amount] || '' FROM [LanraVexNews_EventRegistrations] WHERE [Email] = 'cy@example.com'"));

            // paid offline (Register): the same amount due as with PayPal
            int offline = AddModule("PaymentType=Offline");
            // Article 12 has no custom fields, so the empty company changes nothing; 2 tickets at
            // RID 4 again.
            Register(page.Get("/Default.aspx?tabid=" + offline + "&ArticlesID=12&AID=" + offline + "&RID=4"), "", "tbxEmail", "off@example.com");
            // Same 44 unpaid as through the payment service.
            Assert.Equal("44 0", site.Sql("SELECT [Amount] || ' ' || [Paid] FROM [LanraVexNews_EventRegistrations] WHERE [Email] = 'off@example.com'"));
        }

        [Fact]
        public void RegistrationRulesTwicePermissionAndPerAttendeePrice()
        {
            // a second registration for the same date is refused
            int tab = AddModule("PaymentTaxRate=10");
            string url = "/Default.aspx?tabid=" + tab + "&ArticlesID=11&AID=" + tab;
            Browser page = site.Browse();
            // Both posts use the same e-mail and date 3.
            Register(page.Get(url), "Acme", "tbxFirstName", "twice", "tbxEmail", "twice@example.com");
            Register(page.Get(url), "Acme", "tbxFirstName", "twice", "tbxEmail", "twice@example.com");
            Assert.Contains("already registered", page.Html);
            // Only the first of the two posts left a row.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM [LanraVexNews_EventRegistrations] WHERE [FirstName] = 'twice'"));

            // a required custom field left empty shows its validator and stores nothing
            Register(page.Get(url), "", "tbxFirstName", "empty", "tbxEmail", "empty@example.com");
            Assert.Contains(">Company is required.<", page.Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM [LanraVexNews_EventRegistrations] WHERE [FirstName] = 'empty'"));

            // with the portal's captcha on, the reCAPTCHA answer goes through the verify stand-in: none is refused
            site.Sql("INSERT INTO [LanraVexNews_PortalSettings] VALUES (0, 'EventRegistrationEnableCaptcha', 'True'), (0, 'GoogleRecaptchaSiteKey', 'k'), (0, 'GoogleRecaptchaSecretKey', 's')");
            // No captcha answer is posted, so the captcha validator fires.
            Register(page.Get(url), "Acme", "tbxFirstName", "robot", "tbxEmail", "robot@example.com");
            Assert.Matches("cvEventRegistrationCaptcha\"[^>]*>Please confirm", page.Html);
            // The same post with an answer in the hidden response field goes through.
            Register(page.Get(url), "Acme", "tbxFirstName", "robot", "tbxEmail", "robot@example.com", "hfEventRegistrationCaptchaResponse", "answer");
            // Removed before the assert so the captcha is off for later tests even if the count
            // check fails.
            site.Sql("DELETE FROM [LanraVexNews_PortalSettings] WHERE [SettingName] LIKE '%Captcha%'");
            // Only the second "robot" post was stored.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM [LanraVexNews_EventRegistrations] WHERE [FirstName] = 'robot'"));

            // a module granting registration to registered users only: a visitor gets the login message, jane the form
            int members = site.AddModuleWithSql("INSERT INTO [LanraVexNews_Permissions] ([PortalID], [ModuleID], [RoleName], [PermissionName]) VALUES (0, @id, 'Registered Users', 'EventRegistration');");
            string membersUrl = "/Default.aspx?tabid=" + members + "&ArticlesID=11&AID=" + members;
            // An anonymous visitor gets a sign-in message and no form.
            Assert.Contains("to sign up for this event.", site.Browse().Get(membersUrl).Html);
            Assert.DoesNotContain("tbxNumberOfTickets", site.Browse().Get(membersUrl).Html);
            // Signed in, user 2 (a Registered Users member) gets the form.
            Assert.Contains("tbxNumberOfTickets", site.Browse().SignIn("jane", "admin").Get(membersUrl).Html);

            // per-attendee costs: each attendee kind with its cost, the first one's price with tax
            int paid = AddModule("PaymentEnabled=True");
            string priced = site.Browse().Get("/Default.aspx?tabid=" + paid + "&ArticlesID=12&AID=" + paid + "&RID=5").Html;
            Assert.Contains("Adult</span><span class=\"attendeecostamount\">$30.00", priced);
            Assert.Contains("Child</span><span class=\"attendeecostamount\">$10.00", priced);
            // The first attendee kind's price drives the shown total: 30 + 3 tax = 33.
            Assert.Matches("priceData\\d+\">\\$30.00<.*totalTaxData\\d+\">\\$3.00<.*totalCost\\d+\">\\$33.00<", priced);

            // date-restricted prices: the ones on offer now, the lowest with its tax
            site.Sql("UPDATE [LanraVexNews_Events] SET [PaymentByType] = 2, [DateRestrictionPaymentXML] = '<Prices><Price><Name>Early</Name><Amount>5</Amount><Until>2000-01-01</Until></Price>"
                + "<Price><Name>Regular</Name><Amount>25</Amount></Price><Price><Name>Late</Name><Amount>40</Amount><From>2099-07-01</From></Price></Prices>' WHERE [RecurringID] = 5");
            priced = site.Browse().Get("/Default.aspx?tabid=" + paid + "&ArticlesID=12&AID=" + paid + "&RID=5").Html;
            // 25 plus 10 % tax gives 2.50, total 27.50.
            Assert.Contains("Regular</span><span class=\"datepriceamount\">$25.00</span></div>Price: $25.00<br />Tax: $2.50<br />Total: $27.50", priced);
            Assert.DoesNotContain("Early<", priced);
            Assert.DoesNotContain("Late<", priced);
        }
    }
}
