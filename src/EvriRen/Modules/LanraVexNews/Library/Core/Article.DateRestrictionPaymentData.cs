/*
 * Turns a date's price XML into the prices on offer now and renders them for registration.
 * ConvertToViewSpecificData filters the Price elements by their From/Until window and sets
 * LowestPrice and HighestPrice. ViewHtml and Price both read the filtered list it leaves in
 * offered, so it must run first; otherwise they see an empty list and a lowest price of 0. Sums
 * adds the tax and formats amounts in the currency's culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class Article
    {
        /// <summary>
        /// Ticket prices of an event whose price depends on the registration date: the date's XML
        /// &lt;Prices&gt;&lt;Price&gt;&lt;Name/&gt;&lt;Amount/&gt;&lt;From/&gt;&lt;Until/&gt;&lt;/Price&gt;...&lt;/Prices&gt; (From and Until optional, UTC).
        /// </summary>
        public class DateRestrictionPaymentData
        {
            private readonly XElement prices;
            private readonly TaxInfo tax;
            private readonly CultureInfo culture;
            private readonly string resxFile;
            /// <summary>
            /// Starts empty so ViewHtml and Price still work before any filtering; it stays as is
            /// when the XML is null.
            /// </summary>
            private List<XElement> offered = new List<XElement>();

            internal DateRestrictionPaymentData(XElement prices, TaxInfo tax, CultureInfo culture, string resxFile)
            {
                this.prices = prices;
                this.tax = tax;
                this.culture = culture;
                this.resxFile = resxFile;
            }

            public decimal LowestPrice { get; set; }

            public decimal HighestPrice { get; set; }

            /// <summary>Keeps the prices on offer now, and their lowest and highest amount.</summary>
            public void ConvertToViewSpecificData()
            {
                DateTime now = DateTime.UtcNow;
                // A missing From or Until is taken as now, so it never excludes a price. A price
                // whose Until has passed drops out, and one with neither element stays.
                offered = prices == null ? offered : prices.Elements().Where(p => (DataConnection.ToDate((string)p.Element("From")) ?? now) <= now && now <= (DataConnection.ToDate((string)p.Element("Until")) ?? now)).ToList();
                // DefaultIfEmpty makes both 0 when no price is on offer, where Min or Max would
                // otherwise throw.
                LowestPrice = offered.Select(Amount).DefaultIfEmpty().Min();
                HighestPrice = offered.Select(Amount).DefaultIfEmpty().Max();
            }

            /// <summary>The prices on offer, and the lowest one with its tax and total; where several are on offer, the visitor picks one (its index into hfSelectedPayment).</summary>
            public string ViewHtml(int moduleId, int articleId, int? recurringId, string formClientId, string selectedPaymentClientId, string numberOfTicketsClientId, string controlIdToRunJsFunction, int lowestRegistrationPrice, int highestRegistrationPrice)
            {
                StringBuilder html = new StringBuilder("<div id=\"dateprices" + moduleId + "\">");
                // Index of the first price with the lowest amount, which is pre-checked among the
                // radios; -1 when none is on offer.
                int lowest = offered.FindIndex(p => Amount(p) == LowestPrice);
                foreach (XElement price in offered)
                {
                    // Radios appear only for two or more prices. Each radio's value is the price's
                    // index in offered, which Price reads back.
                    html.Append("<div class=\"registrationdateprice\">" + (offered.Count < 2 ? "" : "<input type=\"radio\" name=\"dateprice" + moduleId + "\" value=\"" + offered.IndexOf(price) + "\"" + (offered.IndexOf(price) == lowest ? " checked=\"checked\"" : "")
                        + " data-sum=\"" + System.Web.HttpUtility.HtmlAttributeEncode(Sums(Amount(price))) + "\" onclick=\"lanravexnewsDatePrice(this, '" + selectedPaymentClientId + "')\" />")
                        + "<span class=\"datepricename\">" + (string)price.Element("Name") + "</span><span class=\"datepriceamount\">" + string.Format(culture, "{0:C}", Amount(price)) + "</span></div>");
                }
                return html.Append(Sums(LowestPrice) + "</div>").ToString();
            }

            /// <summary>A price with its tax and total.</summary>
            private string Sums(decimal price)
            {
                // Tax is rounded to cents with halves away from zero: 12.50 at 0.19 gives 2.375,
                // shown as 2.38, for a total of 14.88.
                decimal taxValue = tax.TaxExists ? Math.Round(price * tax.TaxValue, 2, MidpointRounding.AwayFromZero) : 0;
                return DotNetNuke.Services.Localization.Localization.GetString("EventPrice", resxFile) + ": " + string.Format(culture, "{0:C}", price) + "<br />" + DotNetNuke.Services.Localization.Localization.GetString("EventTax", resxFile) + ": "
                    + string.Format(culture, "{0:C}", taxValue) + "<br />" + DotNetNuke.Services.Localization.Localization.GetString("EventPriceSum", resxFile) + ": " + string.Format(culture, "{0:C}", price + taxValue);
            }

            /// <summary>The price on offer of the given index (the visitor's pick), else the lowest.</summary>
            public decimal Price(string choice)
            {
                int index;
                // An unparsable or out-of-range choice falls back to the lowest price. With two
                // prices, "1" gives the second and "5" gives the lowest.
                return int.TryParse(choice, out index) && index >= 0 && index < offered.Count ? Amount(offered[index]) : LowestPrice;
            }

            private static decimal Amount(XElement price)
            {
                // Amounts are read with the invariant culture, so "12.50" parses the same in every
                // site language; each Price needs an Amount element.
                return Convert.ToDecimal(price.Element("Amount").Value, CultureInfo.InvariantCulture);
            }
        }
    }
}
