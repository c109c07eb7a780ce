/*
 * Maps one row of LanraVexNews_Events to an object and loads that row for an article. Load picks a
 * row by RecurringID, or without one the next date still running or to come, falling back to the
 * latest past date. It hands the row to FromRow, and the list query passes its own rows to FromRow
 * directly. FromRow turns database nulls into defaults, partly through ToBool and ToXml.
 * DateRestrictionPayment builds the date's price data on its first call and keeps it on the
 * instance.
 */
using System;
using System.Data;
using System.Xml.Linq;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class Article
    {
        /// <summary>One date of an event article (row of LanraVexNews_Events) with its registration and payment data.</summary>
        public class ArticleEventInfo
        {
            public int RecurringID { get; set; }

            /// <summary>Start and end in UTC.</summary>
            public DateTime StartDate { get; set; }

            /// <summary>
            /// FromRow sets this to StartDate when the column is null, so an open-ended date ends
            /// where it starts.
            /// </summary>
            public DateTime EndDate { get; set; }

            public bool WhloeDay { get; set; }

            public bool ShowEndDate { get; set; }

            /// <summary>An EventArticleType value; null for an event without sign-up.</summary>
            public byte? EventType { get; set; }

            public int? RegistrationCFtemplateID { get; set; }

            public bool RegistrationApproval { get; set; }

            public bool PaymentEnabled { get; set; }

            /// <summary>
            /// FixedPrice when the column is null; FixedPrice itself is 0 then.
            /// </summary>
            public PaymentByType PaymentByType { get; set; }

            public decimal FixedPrice { get; set; }

            public XElement CostsPerAttendeeXML { get; set; }

            public XElement AttendeesDiscount { get; set; }

            /// <summary>This date has its own summary and text (Summary, Article) instead of the article's.</summary>
            public bool HasContent { get; set; }

            public string Summary { get; set; }

            public string Article { get; set; }

            /// <summary>The date-restricted prices (column DateRestrictionPaymentXML).</summary>
            public XElement DateRestrictionPaymentXML { get; set; }

            /// <summary>
            /// Cache for DateRestrictionPayment; null until its first call.
            /// </summary>
            private DateRestrictionPaymentData dateRestrictionPayment;

            /// <summary>The date-restricted prices with the user's tax and the portal's currency; the same object on each call.</summary>
            public DateRestrictionPaymentData DateRestrictionPayment(PortalSettings portalSettings, UserInfo user, SettingsController.NewsPortalSettings newsPortalSettings, string eventRegistrationResxFile)
            {
                // Built on the first call only; later calls return the same object and ignore
                // their arguments. The third tax argument is true when the user is signed in,
                // since UserID -1 is the anonymous user.
                return dateRestrictionPayment ?? (dateRestrictionPayment = new DateRestrictionPaymentData(DateRestrictionPaymentXML, newsPortalSettings.GetPortalTaxInfo(user, false, user.UserID != -1),
                    EvriRen.StringHelpers.StringHelpers.GetCultureInfo(newsPortalSettings.PaymentCurrency), eventRegistrationResxFile));
            }

            /// <summary>The given date of the article, else its next date to come, else its last one.</summary>
            internal static ArticleEventInfo Load(int articleId, int? recurringId)
            {
                DataTable table;
                if (recurringId.HasValue)
                {
                    table = DataConnection.ExecuteTable("SELECT * FROM [LanraVexNews_Events] WHERE [ArticleID] = @ArticleID AND [RecurringID] = @RecurringID", "@ArticleID", articleId, "@RecurringID", recurringId.Value);
                }
                else
                {
                    // Dates whose EndDate is not yet past sort first, earliest start first. Past
                    // dates get a null middle key and fall behind, newest start first. Example: A
                    // and B ended, B later, and C and D are to come with C sooner; C is chosen.
                    // With only A and B, B is chosen.
                    table = DataConnection.ExecuteTable("SELECT * FROM [LanraVexNews_Events] WHERE [ArticleID] = @ArticleID ORDER BY CASE WHEN [EndDate] >= @Now THEN 0 ELSE 1 END, CASE WHEN [EndDate] >= @Now THEN [StartDate] END, [StartDate] DESC LIMIT 1", "@ArticleID", articleId, "@Now", DateTime.UtcNow);
                }
                // Null when no row matches; CheckEventArticle then retries without a RecurringID.
                return table.Rows.Count == 0 ? null : FromRow(table.Rows[0]);
            }

            /// <summary>Reads the columns of LanraVexNews_Events from a row (the list query selects them with the article).</summary>
            internal static ArticleEventInfo FromRow(DataRow row)
            {
                ArticleEventInfo info = new ArticleEventInfo();
                info.RecurringID = Convert.ToInt32(row["RecurringID"]);
                // The row must hold a StartDate, since .Value on a null date throws.
                info.StartDate = DataConnection.ToDate(row["StartDate"]).Value;
                info.EndDate = DataConnection.ToDate(row["EndDate"]) ?? info.StartDate;
                info.WhloeDay = ToBool(row["WhloeDay"]);
                info.ShowEndDate = ToBool(row["ShowEndDate"]);
                // A null EventType stays null, meaning the event has no sign-up.
                info.EventType = row["EventType"] == DBNull.Value ? (byte?)null : Convert.ToByte(row["EventType"]);
                info.RegistrationCFtemplateID = row["RegistrationCFtemplateID"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["RegistrationCFtemplateID"]);
                info.RegistrationApproval = ToBool(row["RegistrationApproval"]);
                info.PaymentEnabled = ToBool(row["PaymentEnabled"]);
                info.PaymentByType = row["PaymentByType"] == DBNull.Value ? PaymentByType.FixedPrice : (PaymentByType)Convert.ToInt32(row["PaymentByType"]);
                info.FixedPrice = row["FixedPrice"] == DBNull.Value ? 0m : Convert.ToDecimal(row["FixedPrice"]);
                info.CostsPerAttendeeXML = ToXml(row["CostsPerAttendeeXML"]);
                info.AttendeesDiscount = ToXml(row["AttendeesDiscount"]);
                info.DateRestrictionPaymentXML = ToXml(row["DateRestrictionPaymentXML"]);
                info.Summary = row["Summary"] == DBNull.Value ? null : Convert.ToString(row["Summary"]);
                info.Article = row["Article"] == DBNull.Value ? null : Convert.ToString(row["Article"]);
                // True when the date has a non-empty summary or text; otherwise ArticleList uses
                // the article's own.
                info.HasContent = !string.IsNullOrEmpty(info.Summary) || !string.IsNullOrEmpty(info.Article);
                return info;
            }

            private static bool ToBool(object value)
            {
                // DBNull and 0 read as false; any other integer, such as 1 or -1, reads as true.
                return value != DBNull.Value && Convert.ToInt64(value) != 0;
            }

            private static XElement ToXml(object value)
            {
                string text = value == DBNull.Value ? null : Convert.ToString(value);
                // A null or empty column gives null; any other text must be well-formed XML, or
                // XElement.Parse throws.
                return string.IsNullOrEmpty(text) ? null : XElement.Parse(text);
            }
        }
    }
}
