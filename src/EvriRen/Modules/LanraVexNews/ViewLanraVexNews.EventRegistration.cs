/*
 * Runs event registration for the opened event date. Permission comes from the article's own
 * permissions when it has them, else from the module's EventRegistration permission.
 * PrepareEventRegistrationForm either shows a message or sets up the signed-in or visitor panel,
 * the captcha and the price. On postback, both the register button and the PayPal button store the
 * registration through RegisterForEvent with the amount from AmountDue. RegisterForEvent stores
 * nothing unless the captcha and agreement validators passed. Each outcome is shown in
 * lblRegistrationInfo.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Events;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>
    /// The event registration form of the opened event date: who may register, the signed-in user's or the visitor's
    /// panel, the price (EventPayment), and the handlers of its buttons and validators.
    /// </summary>
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>Sets the form up for the opened date; one without the registration permission gets the code's message instead.</summary>
        private void PrepareEventRegistrationForm()
        {
            // A user without permission sees no form, only a localized message: one for anonymous
            // visitors (UserId -1) and another for signed-in users with the wrong role.
            if (!MayRegisterForEvent())
            {
                pnlRegistrationForm.Visible = false;
                string message = Localization.GetString(UserId == -1 ? "EventRegistrationMessageForNonMembers" : "EventRegistrationWrongRole", EventRegistrationResxFile);
                ReplaceLinkTokens(ref message);
                ShowRegistrationInfo("<p>" + message);
                return;
            }
            pnlEventRegistrationLogedInUser.Visible = UserId != -1;
            pnlEventRegistrationUnVerified.Visible = UserId == -1;
            lblFirstNameLogedInValue.Text = UserInfo.FirstName;
            lblLastNameLogedInValue.Text = UserInfo.LastName;
            lblEmailLogedInValue.Text = UserInfo.Email;
            // The captcha shows only when the portal enables it and both reCAPTCHA keys are
            // non-empty.
            divEventRegistrationCaptcha.Visible = GetPortalSettings().EventRegistrationEnableCaptcha && GetPortalSettings().GoogleRecaptchaSiteKey.Length > 0 && GetPortalSettings().GoogleRecaptchaSecretKey.Length > 0;
            string suffix = string.Empty;
            string registrationMessage = string.Empty;
            EventPayment(ref suffix, ref registrationMessage, 1, 9999);
        }

        private bool MayRegisterForEvent()
        {
            // RegisterForEvent checks this again on postback, so a user without permission never
            // gets a stored registration.
            return GetCurrentArticle().HasPermissions
                ? PermissionsDB.HasRegistrationPermissionsByArtilcePermissions(PortalId, GetCurrentArticle().ArticleID, UserId)
                : GetPermissions().EventRegistration;
        }

        protected void BtnRegisterEvent_Click(object sender, EventArgs e)
        {
            RegisterForEvent(AmountDue());
        }

        /// <summary>Stores the registration unpaid and sends the browser to the PayPal address of the setting PayPalUrl.</summary>
        protected void ImgBtnPayPal_Click(object sender, ImageClickEventArgs e)
        {
            decimal amount = AmountDue();
            int registrationId = RegisterForEvent(amount);
            // An id of 0 means nothing was stored (invalid page, no permission, already
            // registered). There is then no redirect, and the message set by RegisterForEvent
            // stays.
            if (registrationId > 0)
            {
                // The amount uses the invariant culture so its decimal point is always ".". custom
                // carries the new registration id. With false, the rest of the page still runs
                // after the redirect header.
                Response.Redirect(ConfigurationManager.AppSettings["PayPalUrl"] + "?item_name=" + Server.UrlEncode(GetCurrentArticle().Title) + "&amount=" + amount.ToString(CultureInfo.InvariantCulture)
                    + "&currency_code=" + GetPortalSettings().PaymentCurrency + "&custom=" + registrationId, false);
            }
        }

        /// <summary>
        /// The amount due for the posted choice (hfSelectedPayment), from the date's own prices, discounts and tax: the fixed or the chosen
        /// date-restricted price with tax per ticket, or the chosen attendees of each price type ('costs') less the discount for their number, with tax;
        /// 0 where payment is off (portal or date).
        /// </summary>
        private decimal AmountDue()
        {
            Article.ArticleEventInfo date = GetCurrentArticle().EventInfo;
            // With payment off at either level, the registration is stored with amount 0.
            if (!GetPortalSettings().PaymentEnabled || !date.PaymentEnabled)
            {
                return 0m;
            }
            // The choice is read from the raw posted form by UniqueID. A missing field becomes "",
            // which then matches no costs and no restricted price.
            string choice = Request.Form[hfSelectedPayment.UniqueID] ?? string.Empty;
            TaxInfo tax = GetPortalSettings().GetPortalTaxInfo(UserInfo, false, UserId != -1);
            if (date.PaymentByType == PaymentByType.Attendees && date.CostsPerAttendeeXML != null)
            {
                // "'costs':[2,0,1]" gives the counts 2, 0 and 1. Without a match, one attendee of
                // the first price type is assumed.
                Match chosen = Regex.Match(choice, @"'costs':\[([\d,]+)\]");
                string[] counts = chosen.Success ? chosen.Groups[1].Value.Split(',') : new[] { "1" };
                XElement[] costs = date.CostsPerAttendeeXML.Elements().ToArray();
                int attendees = 0;
                decimal price = 0m;
                // The i-th count pairs with the i-th cost element, and extra entries on either
                // side are ignored. Costs 10 and 4 with counts [2,1] give 3 attendees and a price
                // of 24. An empty or overflowing count parses to 0.
                for (int i = 0; i < costs.Length && i < counts.Length; i++)
                {
                    int count;
                    int.TryParse(counts[i], out count);
                    attendees += count;
                    price += count * Convert.ToDecimal(costs[i].Element("Amount").Value, CultureInfo.InvariantCulture);
                }
                // The discount picked has the highest starFromAttendees at or below the attendee
                // count. With thresholds 2 and 5 and 3 attendees, the threshold-2 discount
                // applies.
                XElement discount = date.AttendeesDiscount == null ? null : date.AttendeesDiscount.Elements("discount")
                    .Where(d => Convert.ToInt32(d.Attribute("starFromAttendees").Value, CultureInfo.InvariantCulture) <= attendees)
                    .OrderBy(d => Convert.ToInt32(d.Attribute("starFromAttendees").Value, CultureInfo.InvariantCulture)).LastOrDefault();
                if (discount != null)
                {
                    decimal value = Convert.ToDecimal(discount.Attribute("Amount").Value, CultureInfo.InvariantCulture);
                    // An "Amount" discount subtracts a fixed value. Any other type is a percentage
                    // rounded to cents, so 24 at 10% becomes 21.60.
                    price -= discount.Attribute("discount").Value == "Amount" ? value : Math.Round(price * value / 100, 2, MidpointRounding.AwayFromZero);
                }
                // Tax is added on the discounted total and rounded: 21.60 at a TaxValue of 0.2
                // gives 25.92.
                return price + Math.Round(price * tax.TaxValue, 2, MidpointRounding.AwayFromZero);
            }
            int tickets;
            // Unparsable text gives 0 tickets, which Math.Max then raises to 1.
            int.TryParse(tbxNumberOfTickets.Text, out tickets);
            decimal ticketPrice = date.PaymentByType == PaymentByType.DateRestriction
                ? date.DateRestrictionPayment(PortalSettings, UserInfo, GetPortalSettings(), EventRegistrationResxFile).Price(choice) : date.FixedPrice;
            // The taxed price of one ticket is rounded before it is multiplied. 9.99 at 0.2 gives
            // 11.99, and 3 tickets give 35.97.
            return Math.Round(ticketPrice * (1 + tax.TaxValue), 2, MidpointRounding.AwayFromZero) * Math.Max(tickets, 1);
        }

        protected void CvEventRegistrationCaptcha_ServerValidate(object source, ServerValidateEventArgs args)
        {
            args.IsValid = IsCaptchaAnswered(hfEventRegistrationCaptchaResponse.Value);
        }

        protected void CvEventRegistrationAgreement_ServerValidate(object source, ServerValidateEventArgs args)
        {
            CheckBox agreement = source == cvEventRegistrationEmailUseAgreement ? cbEventRegistrationEmailUseAgreement : cbEventRegistrationTermsAndConditionsAgreement;
            // An agreement whose parent control is hidden counts as accepted.
            args.IsValid = !agreement.Parent.Visible || agreement.Checked;
        }

        /// <summary>Stores a valid registration (amount due, unpaid) with its custom-field values; 0 when none was stored.</summary>
        private int RegisterForEvent(decimal amount)
        {
            Article article = GetCurrentArticle();
            // This repeats the validity and permission checks, because both buttons reach here.
            if (!Page.IsValid || article == null || article.EventInfo == null || !article.EventInfo.EventType.HasValue || !MayRegisterForEvent())
            {
                return 0;
            }
            // Visitors are matched by the e-mail they typed, signed-in users by their account
            // e-mail. The duplicate check covers this article and recurrence.
            string email = UserId == -1 ? tbxEmail.Text.Trim() : UserInfo.Email;
            if (EventsDataDB.IsRegistered(article.ArticleID, article.EventInfo.RecurringID, UserId, email))
            {
                ShowRegistrationInfo("You are already registered for this event.");
                return 0;
            }
            int tickets;
            int.TryParse(tbxNumberOfTickets.Text, out tickets);
            // The same at-least-one ticket count as AmountDue is stored, next to the amount passed
            // in.
            int registrationId = EventsDataDB.AddEventRegistration(article.ArticleID, article.EventInfo.RecurringID, UserId, UserId == -1 ? tbxFirstName.Text.Trim() : UserInfo.FirstName,
                UserId == -1 ? tbxLastName.Text.Trim() : UserInfo.LastName, email, Math.Max(tickets, 1), tbxMessage.Text, amount);
            if (article.EventInfo.RegistrationCFtemplateID.HasValue)
            {
                // The date's custom-field values are saved against the new registration id.
                SaveCustomFieldValues(null, article.EventInfo.RegistrationCFtemplateID.Value, registrationId);
            }
            pnlRegistrationForm.Visible = false;
            ShowRegistrationInfo("Thank you, your registration has been received.");
            return registrationId;
        }

        private void ShowRegistrationInfo(string text)
        {
            lblRegistrationInfo.Visible = true;
            lblRegistrationInfo.Text = text;
        }
    }
}
