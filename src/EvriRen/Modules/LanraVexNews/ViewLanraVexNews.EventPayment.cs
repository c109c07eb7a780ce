/*
 * Sets up the registration area of the news view for paid events. It picks the submit control
 * (register button or PayPal image button), checks the portal tax data, and prefills a logged-in
 * user's address boxes from their profile properties. It then renders the price block according to
 * the event's PaymentByType: a fixed price with tax, a per-attendee cost list built from XML with
 * inline script for the client side, or date-restricted ticket prices rendered by the event info
 * object. The suffix template passed by reference has its price placeholders replaced, and
 * registrationMessage receives any message that blocks registration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;
using EvriRen.Modules.LanraVexNews.Library.Core;
using System.Web.UI;
using DotNetNuke.Common;
using DotNetNuke.Common.Lists;
using System.Text;
using DotNetNuke.Entities.Profile;
using System.Web.UI.HtmlControls;
using EvriRen.Modules.LanraVexNews.Events;
using System.Collections;
using System.Security;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Writes its results into page controls and into the two ref strings. suffix must arrive
        /// non-null because the paid path calls Replace and Contains on it. minimumTickets and
        /// maximumTickets go to the client script, the limit message and ViewHtml. When payment is
        /// off at either the portal or the event level, the else branch at the end shows only the
        /// plain register button.
        /// </summary>
        private void EventPayment(ref string suffix, ref string registrationMessage, int minimumTickets, int maximumTickets)
        {
            // Both flags must be true for any pricing logic to run, so an event with payment
            // enabled is still treated as free if the portal has payment disabled.
            if (GetPortalSettings().PaymentEnabled && GetCurrentArticle().EventInfo.PaymentEnabled)
            {
                // Holds the client ID of whichever submit control is shown. Later it goes into the
                // client-side limits array and into ViewHtml, so scripts can target the visible
                // button. If the payment type is neither Offline nor PayPal, it stays empty and
                // button visibility is left as it was.
                string controlIDToRunJsFunction = String.Empty;
                // This check comes first, so an event that needs approval, or an anonymous visitor
                // (UserId -1) under double opt-in, always gets the plain register button, even
                // when the portal uses PayPal.
                if (GetCurrentArticle().EventInfo.RegistrationApproval || (UserId == -1 && GetPortalSettings().DoubleOptInUserVerification))
                {
                    imgBtnPayPal.Visible = false;
                    btnRegisterEvent.Visible = true;
                    controlIDToRunJsFunction = btnRegisterEvent.ClientID;
                }
                else if (GetPortalSettings().PaymentType == PaymentType.Offline)
                {
                    imgBtnPayPal.Visible = false;
                    btnRegisterEvent.Visible = true;
                    controlIDToRunJsFunction = btnRegisterEvent.ClientID;
                }
                else if (GetPortalSettings().PaymentType == PaymentType.PayPal)
                {
                    imgBtnPayPal.Visible = true;
                    btnRegisterEvent.Visible = false;
                    controlIDToRunJsFunction = imgBtnPayPal.ClientID;
                }
            
                // Extended user data is shown only for a logged-in user. A UserId of -1 is treated
                // here as no logged-in user.
                if (UserId != -1)
                    pnlExtendedUserData.Visible = true;
                else
                    pnlExtendedUserData.Visible = false;


                // The result is read once and reused by the tax lookup and by the Region and
                // Country prefill, which reads those properties differently when it is true.
                bool isVersion733OrGreater = StringHelpers.IsVersion733OrGreater();
                liUserProfileLink.Text = GetModuleTitle();

                // When the tax data is invalid, its message goes to both the label and the ref
                // registrationMessage, and the form sections and register button are hidden.
                // Execution still continues, so the price block below is built anyway.
                TaxInfo taxInfo = GetPortalSettings().GetPortalTaxInfo(UserInfo, isVersion733OrGreater, (UserId != -1));
                if (!taxInfo.IsValid)
                {
                    lblRegistrationInfo.Visible = true;
                    lblRegistrationInfo.Text = taxInfo.Message;
                    registrationMessage = taxInfo.Message;
                    pnlEventRegistrationUnVerified.Visible = false;
                    pnlExtendedUserData.Visible = false;
                    sectionNumberOfTickets.Visible = false;
                    phCustomFields.Visible = false;
                    sectionMessage.Visible = false;
                    btnRegisterEvent.Visible = false;
                }

                #region Prefill Form

                if (UserId != -1)
                {
                    // Maps profile property names to switch cases. A name in profilePropertyKeys
                    // is acted on only if it is non-null and is one of these seven keys; other
                    // names are skipped.
                    Dictionary<string, int> profilePropertiesKeys = new Dictionary<string, int>()
                {
                    { "FirstName", 0 },
                    { "Street", 1 },
                    { "City", 2 },
                    { "Region", 3 },
                    { "Country", 4 },
                    { "PostalCode", 5 },
                    { "Telephone", 6 }
                };

                    foreach (string userInfoKey in profilePropertyKeys)
                    {
                        int index;

                        if (userInfoKey != null && profilePropertiesKeys.TryGetValue(userInfoKey, out index))
                        {
                            switch (index)
                            {
                                case 0:
                                    //First Name
                                    break;
                                case 1:
                                    //Street
                                    tbxStreet.Text = GetPortalSettings().GetProfilePropertyValue(UserInfo, "Street");
                                    break;
                                case 2:
                                    //City
                                    tbxCity.Text = GetPortalSettings().GetProfilePropertyValue(UserInfo, "City");
                                    break;
                                case 3:
                                    //Region
                                    if (isVersion733OrGreater)
                                    {
                                        // In this mode the Region property value is read as a
                                        // numeric list entry ID and shown as that entry's text. A
                                        // null property, an empty value or a non-numeric value
                                        // leaves tbxRegion untouched.
                                        ProfilePropertyDefinition propertyDefinitionSingleItem = UserInfo.Profile.GetProperty("Region");
                                        int profileStateID;
                                        if (propertyDefinitionSingleItem != null && !string.IsNullOrEmpty(propertyDefinitionSingleItem.PropertyValue) && int.TryParse(propertyDefinitionSingleItem.PropertyValue, out profileStateID))
                                            tbxRegion.Text = new ListController().GetListEntryInfo(profileStateID).Text;
                                    }
                                    else
                                    {
                                        tbxRegion.Text = GetPortalSettings().GetProfilePropertyValue(UserInfo, "Region");
                                    }
                                    break;
                                case 4:
                                    //Country
                                    if (isVersion733OrGreater)
                                    {
                                        // Same lookup as Region: a numeric Country value is
                                        // resolved through ListController to its display text, and
                                        // anything unparsable leaves tbxCountry unchanged.
                                        ProfilePropertyDefinition propertyDefinitionSingleItem = UserInfo.Profile.GetProperty("Country");
                                        int profileCountryID;
                                        if (propertyDefinitionSingleItem != null && !string.IsNullOrEmpty(propertyDefinitionSingleItem.PropertyValue) && int.TryParse(propertyDefinitionSingleItem.PropertyValue, out profileCountryID))
                                            tbxCountry.Text = new ListController().GetListEntryInfo(profileCountryID).Text;
                                    }
                                    else
                                    {
                                        tbxCountry.Text = GetPortalSettings().GetProfilePropertyValue(UserInfo, "Country");
                                    }
                                    break;
                                case 5:
                                    //PostalCode
                                    tbxPostalCode.Text = GetPortalSettings().GetProfilePropertyValue(UserInfo, "PostalCode");
                                    break;
                                case 6:
                                    //Telephone
                                    tbxTelephone.Text = GetPortalSettings().GetProfilePropertyValue(UserInfo, "Telephone");
                                    break;
                            }
                        }
                    }
                }
                #endregion

                // All "{0:C}" formatting below uses this culture, so the currency symbol and
                // separators follow the portal payment currency rather than the page's UI culture.
                CultureInfo cultureInfo = StringHelpers.GetCultureInfo(GetPortalSettings().PaymentCurrency);

                #region Attendee Cost

                // Fixed price: the tax is computed on the raw price and rounded half away from
                // zero to two decimals. For example, 10.00 at a TaxValue of 0.19 gives a tax of
                // 1.90 and a total of 11.90.
                if (GetCurrentArticle().EventInfo.PaymentByType == PaymentByType.FixedPrice)
                {
                    decimal price = GetCurrentArticle().EventInfo.FixedPrice;
                    decimal taxValue = 0;
                    if (taxInfo.TaxExists)
                    {
                        taxValue = price * taxInfo.TaxValue;
                        price = price + taxValue;

                        taxValue = Math.Round(taxValue, 2, MidpointRounding.AwayFromZero);
                        price = Math.Round(price, 2, MidpointRounding.AwayFromZero);
                    }
                    
                    // The first line shows the unrounded FixedPrice, while the tax and total lines
                    // show the rounded values computed above.
                    ltPriceData.Text = @"<div id=""lanravexPriceData"">" + Localization.GetString("EventPrice", EventRegistrationResxFile) + @": " +
                                        String.Format(cultureInfo, "{0:C}", GetCurrentArticle().EventInfo.FixedPrice) + @"<br />" +
                                        Localization.GetString("EventTax", EventRegistrationResxFile) + @": " + String.Format(cultureInfo, "{0:C}", taxValue) + @"<br />" +
                                        Localization.GetString("EventPriceSum", EventRegistrationResxFile) + @": " + String.Format(cultureInfo, "{0:C}", price) +
                                        @"</div>";

                    // The lowest-price placeholder gets the pre-tax price and the
                    // registration-price placeholder gets the taxed total. A placeholder absent
                    // from suffix is simply left alone by Replace.
                    suffix = suffix.Replace("{LowestRegistrationPriceData}", String.Format(cultureInfo, "{0:C}", GetCurrentArticle().EventInfo.FixedPrice));
                    suffix = suffix.Replace("{RegistrationPriceData}", String.Format(cultureInfo, "{0:C}", price));
                }
                else if (GetCurrentArticle().EventInfo.PaymentByType == PaymentByType.Attendees)
                {
                    // Attendee pricing needs a non-empty CostsPerAttendeeXML. Otherwise the else
                    // branch below hides the registration form and shows the
                    // EventListAttendeeCostsZero message.
                    if (GetCurrentArticle().EventInfo.CostsPerAttendeeXML != null && !GetCurrentArticle().EventInfo.CostsPerAttendeeXML.IsEmpty)
                    {
                        StringBuilder content = new StringBuilder();

                        content.Append(@"<div id=""cpattendee"">");

                        // Each child element is read for a Name child and an Amount child. Amount
                        // is parsed with the invariant culture, so "12.50" means twelve and a half
                        // regardless of the portal culture.
                        IEnumerable<XElement> attendees = GetCurrentArticle().EventInfo.CostsPerAttendeeXML.Elements();

                        // attendeeIndex links the generated element IDs across the name span, the
                        // container, the remove image, the table row and the hidden input, in the
                        // form prefix + ModuleId + "-" + index. Index 0 is rendered visible and
                        // later entries carry display: none.
                        int attendeeIndex = 0;
                        string attendeeInputs = @"<div id=""attendeecostnumber" + ModuleId + @""">";
                        decimal firstAttendeeAmount = 0;
                        decimal totalTaxValue = 0;

                        // This table is not rendered into the page. It is embedded into the
                        // 'costs' entry of the hidden field value, where each row carries its raw
                        // Amount in data-amount.
                        string attendeeCostsString = @"<table width=""100%"" cellpadding=""0"" border=""0"">";

                        // Amounts are collected in XML order here and sorted only when a price
                        // range is built.
                        List<decimal> costs = new List<decimal>();
                        
                        foreach (XElement attendee in attendees)
                        {
                            content.Append(@"<div class=""registrationattendeecost"">");
                            content.Append(@"<span class=""attendeecostname"" id=""attendeecostname" + ModuleId + "-" + attendeeIndex + @""">");
                            content.Append(attendee.Element("Name").Value + @"</span><span class=""attendeecostamount"">");
                            costs.Add(Convert.ToDecimal(attendee.Element("Amount").Value, CultureInfo.InvariantCulture));

                            content.Append(String.Format(cultureInfo, "{0:C}", Convert.ToDecimal(attendee.Element("Amount").Value, CultureInfo.InvariantCulture)));
                            content.Append(@"</span></div>");

                            content.Append(@"<div id=""attendeecostnumbercontainer" + ModuleId + "-" + attendeeIndex + @""" data-amount=""" + (attendeeIndex == 0 ? "" : @""" style=""display: none;") +
                                           @""" class=""attendeecostnumbercontainer""><div class=""attendeecostremove"" id=""attendeecostremoveContainer" + ModuleId +
                                           @"""><img id=""attendeecostremove" + ModuleId + "-" + attendeeIndex + @""" src=""images/remove-icon.png"" /></div>");

                            attendeeCostsString += "<tr id=\"attendeecostrow" + attendeeIndex + "\" data-amount=\"" + attendee.Element("Amount").Value + "\" class=\"attendeecostrow" +
                                                   (attendeeIndex == 0 ? "" : "\" style=\"display: none;") + "\"></tr>";

                            // Each hidden input carries the raw Amount text followed by a space.
                            // The trailing space after the last input is removed once the loop
                            // ends.
                            attendeeInputs += @"<input id=""attendeeCost" + ModuleId + "-" + attendeeIndex + @""" type=""hidden"" value=""" + attendee.Element("Amount").Value + @""" /> ";

                            // The first attendee's amount is the initial displayed price and the
                            // base for the initial tax, total and hidden field values.
                            if (attendeeIndex == 0)
                            {
                                firstAttendeeAmount = Convert.ToDecimal(attendee.Element("Amount").Value, CultureInfo.InvariantCulture);
                            }

                            attendeeIndex++;
                            content.Append(@"</div>");
                        }

                        attendeeCostsString += "</table>";

                        // Strips the space left after the last hidden input before the wrapper div
                        // is closed.
                        attendeeInputs = attendeeInputs.Remove(attendeeInputs.Length - 1, 1);
                        attendeeInputs += @"</div>";

                        content.Append(@"</div>");
                        content.Append(@"<div id=""registrationcostattendee" + ModuleId + @"""><table width=""100%"" cellpadding=""0"" border=""0"">");
                        content.Append(@"<tr><td class=""registrationRequiredField"">" + Localization.GetString("EventPrice", EventRegistrationResxFile) + "</td><td id=\"priceData" + ModuleId + "\">" +
                                       String.Format(cultureInfo, "{0:C}", firstAttendeeAmount) + "</td></tr>");

                        // With one cost the placeholder becomes that single price. Otherwise it
                        // becomes a min-max range. For example, amounts 25, 15 and 40 give
                        // "15.00-40.00" in the payment currency.
                        if (suffix.Contains("{LowestRegistrationPriceData}"))
                        {
                            int costCount = costs.Count;
                            if (costCount == 1)
                            {
                                suffix = suffix.Replace("{LowestRegistrationPriceData}", String.Format(cultureInfo, "{0:C}", costs[0], CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                // Sorting ascending makes costs[0] the minimum and costs[costCount
                                // - 1] the maximum. costCount was taken before the sort, and the
                                // sort keeps the count the same.
                                costs = costs.OrderBy(c => c).ToList();
                                suffix = suffix.Replace("{LowestRegistrationPriceData}", String.Format(cultureInfo, "{0:C}", costs[0], CultureInfo.InvariantCulture) + "-" +
                                                                                         String.Format(cultureInfo, "{0:C}", costs[costCount - 1], CultureInfo.InvariantCulture));
                            }
                        }
                        
                        if (suffix.Contains("{RegistrationPriceData}"))
                        {
                            int costCount = costs.Count;
                            if (costCount == 1)
                            {
                                // Tax is added per price and rounded separately. For example, 15
                                // and 40 at a TaxValue of 0.19 give 17.85 and 47.60, so the range
                                // reads 17.85-47.60.
                                suffix = suffix.Replace("{RegistrationPriceData}", String.Format(cultureInfo, "{0:C}", costs[0] + (taxInfo.TaxExists ? Math.Round(costs[0] * taxInfo.TaxValue, 2, MidpointRounding.AwayFromZero) : 0), CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                costs = costs.OrderBy(c => c).ToList();
                                suffix = suffix.Replace("{RegistrationPriceData}", String.Format(cultureInfo, "{0:C}", costs[0] + (taxInfo.TaxExists ? Math.Round(costs[0] * taxInfo.TaxValue, 2, MidpointRounding.AwayFromZero) : 0), CultureInfo.InvariantCulture) + "-" +
                                                                                         String.Format(cultureInfo, "{0:C}", costs[costCount - 1] + (taxInfo.TaxExists ? Math.Round(costs[costCount - 1] * taxInfo.TaxValue, 2, MidpointRounding.AwayFromZero) : 0), CultureInfo.InvariantCulture));
                            }
                        }

                        string initialPayment = String.Empty;
                        if (GetCurrentArticle().EventInfo.AttendeesDiscount != null && !GetCurrentArticle().EventInfo.AttendeesDiscount.IsEmpty)
                        {
                            initialPayment = @"<div class=""registrationtranscriptregister"" id=""registrationtranscriptregister" + ModuleId + @""">";
                            // Discount tiers are sorted numerically by their starFromAttendees
                            // attribute. For each tier the transcript shows the starting attendee
                            // count and the amount. A percent sign follows unless the discount
                            // attribute equals "Amount"; for example, a tier at 3 with 10 and type
                            // Percent reads "3 - 10 %".
                            IEnumerable<XElement> discounts = GetCurrentArticle().EventInfo.AttendeesDiscount.Elements("discount").OrderBy(d => Convert.ToInt32(d.Attribute("starFromAttendees").Value, CultureInfo.InvariantCulture));
                            foreach (XElement discount in discounts)
                            {
                                initialPayment = initialPayment + "<span class=\"registrationtranscriptstart\">" + discount.Attribute("starFromAttendees").Value + "</span>" +
                                                                  "<span class=\"registrationtranscriptvalue\"> - " + discount.Attribute("Amount").Value + " " +
                                                                  (discount.Attribute("discount").Value == "Amount" ? "" : "%") + @"</span> ";
                            }

                            // Removes the trailing space after the last tier span before the div
                            // is closed.
                            initialPayment = initialPayment.Remove(initialPayment.Length - 1, 1);
                            initialPayment = initialPayment + @"</div>";

                            // The initial payment row starts at zero formatted in the payment
                            // currency. It is added only when discounts exist.
                            content.Append(@"<tr><td class=""registrationRequiredField"">" + Localization.GetString("EventInitialPayment", EventRegistrationResxFile) + "</td><td id=\"initialPaymentData" + ModuleId + "\">" +
                                           String.Format(cultureInfo, "{0:C}", 0) + "</td></tr>");
                        }
                        else
                        {
                            // Without discounts, a zero tier is still emitted, so the client-side
                            // discounts string always holds a transcript div with the expected
                            // IDs.
                            initialPayment = @"<div class=""registrationtranscriptregister"" id=""registrationtranscriptregister" + ModuleId + @""">" +
                                             "<span class=\"registrationtranscriptstart\">0</span><span class=\"registrationtranscriptvalue\">- 0</span></div>";
                        }

                        if (taxInfo.TaxExists)
                        {
                            // The initial tax covers the first attendee only. For example, 25 at
                            // 0.1 gives 2.50, so the total cost row shows 27.50.
                            totalTaxValue = Math.Round(firstAttendeeAmount * taxInfo.TaxValue, 2, MidpointRounding.AwayFromZero);
                        }

                        content.Append(@"<tr><td class=""registrationRequiredField"">" + Localization.GetString("EventTax", EventRegistrationResxFile) + "</td><td id=\"totalTaxData" + ModuleId + "\">" +
                                       String.Format(cultureInfo, "{0:C}", totalTaxValue) + "</td></tr>");

                        content.Append(@"<tr><td class=""registrationRequiredField"">" + Localization.GetString("EventPriceSum", EventRegistrationResxFile) + "</td><td id=\"totalCost" + ModuleId + "\">" +
                                       String.Format(cultureInfo, "{0:C}", firstAttendeeAmount + totalTaxValue) + "</td></tr>");

                        // Numbers are written with the invariant culture so the client sees a dot
                        // decimal separator. For example, 25 and 0.1 give initialPayment 25,
                        // totalTax 2.50 and initialPaymentAndTax 27.50, followed by the attendee
                        // cost table markup.
                        hfSelectedPayment.Value = "{'initialPayment':" + firstAttendeeAmount.ToString(CultureInfo.InvariantCulture) + ",'totalTax':" + totalTaxValue.ToString(CultureInfo.InvariantCulture) + ",'initialPaymentAndTax':" +
                                                  (firstAttendeeAmount + totalTaxValue).ToString(CultureInfo.InvariantCulture) + ",'costs':" + attendeeCostsString + "}";

                        // Publishes the currency format as global script variables, attaches the
                        // cost inputs and discount transcript to the add-attendee button as
                        // 'costs', and attaches [minimumTickets, maximumTickets, submit control
                        // ID] as 'limits'. It also exposes the tax rate per module and then shows
                        // the cost table.
                        content.Append(@"</table></div><script type=""text/javascript"">CurrencySymbol = '" + cultureInfo.NumberFormat.CurrencySymbol +
                                       "'; CurrencyDecimalSeparator = '" + cultureInfo.NumberFormat.CurrencyDecimalSeparator +
                                       "'; CurrencyGroupSeparator = '" + cultureInfo.NumberFormat.CurrencyGroupSeparator +
                                       "'; CurrencyDecimalDigits = " + cultureInfo.NumberFormat.CurrencyDecimalDigits +
                                       "; CurrencyPosition = '" + CurrencyHelper.PrefixPattern(cultureInfo) +
                                       "'; var attendeeCostData" + ModuleId + " = { inputs: '" + attendeeInputs + "', discounts: '" + initialPayment +
                                       "' }; lanravexnewsJQ('#btnAddAttendee" + ModuleId + "').data('costs', attendeeCostData" + ModuleId +
                                       ").data('limits', [" + minimumTickets + ", " + maximumTickets + ", '" + controlIDToRunJsFunction +
                                       "']); var attendeeTaxValue" + ModuleId + " = " + taxInfo.TaxValue.ToString(CultureInfo.InvariantCulture) +
                                       "; lanravexnewsJQ('#registrationcostattendee" + ModuleId + "').show();</script>");

                        // Falls back to a built-in English text when the resource string is
                        // missing. With limits 1 and 10 the message reads "Allowed values are from
                        // 1 to 10."
                        string limitMessage = Localization.GetString("NumberOfTicketsOverflow", EventRegistrationResxFile);
                        if (string.IsNullOrEmpty(limitMessage))
                            limitMessage = "Allowed values are from {0} to {1}.";
                        limitMessage = String.Format(limitMessage, minimumTickets, maximumTickets);

                        // The transcript container is emitted only when discount tiers exist,
                        // matching the initial payment row added earlier.
                        if (GetCurrentArticle().EventInfo.AttendeesDiscount != null && !GetCurrentArticle().EventInfo.AttendeesDiscount.IsEmpty)
                            content.Append(@"<div class=""registrationtranscript"" id=""registrationtranscript" + ModuleId + @"""></div>");

                        // On each add-attendee click, the script copies the joined limits array
                        // into the transcript's title. The array has three entries, so the title
                        // reads like "1-10-" followed by the control ID. It also puts the limit
                        // message on the hidden payment field's title.
                        content.Append(@"<script type=""text/javascript"">lanravexnewsJQ(document).ready(function () { lanravexnewsJQ('#btnAddAttendee" + ModuleId +
                                       "').click(function () { var limits = lanravexnewsJQ(this).data('limits'); lanravexnewsJQ('#registrationtranscript" + ModuleId +
                                       "').attr('title', limits.join('-')); lanravexnewsJQ('#" + hfSelectedPayment.ClientID +
                                       "').attr('title', '" + limitMessage + "'); }); });</script>");

                        // Replaces the literal content in one assignment with everything built
                        // above, including both script blocks.
                        ltPriceData.Text = content.ToString();
                    }
                    else
                    {
                        // Unlike the invalid-tax branch, this branch also hides the logged-in user
                        // registration panel.
                        lblRegistrationInfo.Visible = true;
                        lblRegistrationInfo.Text = Localization.GetString("EventListAttendeeCostsZero", EventRegistrationResxFile);
                        registrationMessage = Localization.GetString("EventListAttendeeCostsZero", EventRegistrationResxFile);
                        pnlEventRegistrationLogedInUser.Visible = false;
                        pnlEventRegistrationUnVerified.Visible = false;
                        pnlExtendedUserData.Visible = false;
                        sectionNumberOfTickets.Visible = false;
                        phCustomFields.Visible = false;
                        sectionMessage.Visible = false;
                        btnRegisterEvent.Visible = false;
                    }
                }
                else if (GetCurrentArticle().EventInfo.PaymentByType == PaymentByType.DateRestriction)
                {
                    // ConvertToViewSpecificData is invoked before the HTML is requested. ViewHtml
                    // receives the client IDs of the form, the hidden payment field, the ticket
                    // count box and the submit control, together with the ticket limits.
                    GetCurrentArticle().EventInfo.DateRestrictionPayment(PortalSettings, UserInfo, GetPortalSettings(), EventRegistrationResxFile).ConvertToViewSpecificData();

                    ltPriceData.Text = GetCurrentArticle().EventInfo.DateRestrictionPayment(PortalSettings, UserInfo, GetPortalSettings(), EventRegistrationResxFile).ViewHtml(ModuleId, GetCurrentArticle().ArticleID, GetCurrentArticle().RecurringID, 
                        pnlEventRegistrationForm.ClientID, hfSelectedPayment.ClientID, tbxNumberOfTickets.ClientID, controlIDToRunJsFunction, minimumTickets, maximumTickets);

                    decimal lowestTicketPriceValue = GetCurrentArticle().EventInfo.DateRestrictionPayment(PortalSettings, UserInfo, GetPortalSettings(), EventRegistrationResxFile).LowestPrice;
                    decimal highestTicketPriceValue = GetCurrentArticle().EventInfo.DateRestrictionPayment(PortalSettings, UserInfo, GetPortalSettings(), EventRegistrationResxFile).HighestPrice;

                    // As in the attendee branch, equal lowest and highest prices give a single
                    // value and different ones give a "low-high" range, both without tax.
                    if (suffix.Contains("{LowestRegistrationPriceData}"))
                    {
                        if (lowestTicketPriceValue == highestTicketPriceValue)
                        {
                            suffix = suffix.Replace("{LowestRegistrationPriceData}", String.Format(cultureInfo, "{0:C}", lowestTicketPriceValue, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            suffix = suffix.Replace("{LowestRegistrationPriceData}", String.Format(cultureInfo, "{0:C}", lowestTicketPriceValue, CultureInfo.InvariantCulture) + "-" +
                                                                                     String.Format(cultureInfo, "{0:C}", highestTicketPriceValue, CultureInfo.InvariantCulture));
                        }
                    }

                    // Tax is added separately to each end of the range, rounded half away from
                    // zero to two decimals. Without tax the raw prices are shown.
                    if (suffix.Contains("{RegistrationPriceData}"))
                    {
                        if (lowestTicketPriceValue == highestTicketPriceValue)
                        {
                            suffix = suffix.Replace("{RegistrationPriceData}", String.Format(cultureInfo, "{0:C}", (taxInfo.TaxExists ? lowestTicketPriceValue + Math.Round(lowestTicketPriceValue * taxInfo.TaxValue, 2, MidpointRounding.AwayFromZero) : lowestTicketPriceValue), CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            suffix = suffix.Replace("{RegistrationPriceData}", String.Format(cultureInfo, "{0:C}", (taxInfo.TaxExists ? lowestTicketPriceValue + Math.Round(lowestTicketPriceValue * taxInfo.TaxValue, 2, MidpointRounding.AwayFromZero) : lowestTicketPriceValue), CultureInfo.InvariantCulture) + "-" +
                                                                                     String.Format(cultureInfo, "{0:C}", (taxInfo.TaxExists ? highestTicketPriceValue + Math.Round(highestTicketPriceValue * taxInfo.TaxValue, 2, MidpointRounding.AwayFromZero) : highestTicketPriceValue), CultureInfo.InvariantCulture));
                        }
                    }
                }

                #endregion
            }
            else
            {
                // Without payment, only the plain register button is shown and the extended user
                // data panel stays hidden, whatever the user's login state.
                imgBtnPayPal.Visible = false;
                btnRegisterEvent.Visible = true;
                pnlExtendedUserData.Visible = false;
            }
        }
    }
}
