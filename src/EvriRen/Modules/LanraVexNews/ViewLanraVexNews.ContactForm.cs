/*
 * Sends the "contact the author" form. The agreement and captcha validators decide Page.IsValid.
 * The send handler then decrypts the author's address from a hidden field, builds a plain-text
 * body from the filled fields and mails it through SmtpSystemNotifications, and the input panel is
 * replaced by a sent notice. The captcha check posts the reCAPTCHA answer to a configured verify
 * URL, and the event registration form uses it too.
 */
using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.ApiIntegration;
using EvriRen.Modules.LanraVexNews.Library.Data;
using EvriRen.Modules.LanraVexNews.Notifications;
using Newtonsoft.Json;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;

    /// <summary>"Contact the author": the send button and the custom validators of pnlContactForm.</summary>
    public partial class ViewLanraVexNews
    {
        /// <summary>
        /// Mails the form to the author whose address the [author:contact] link put, encrypted, into hfContactFormID;
        /// a value that does not decrypt sends nothing.
        /// </summary>
        protected void BtnSendContactEmail_Click(object sender, EventArgs e)
        {
            // Any failed validator, agreement or captcha, ends the click here, before anything is
            // decrypted or sent.
            if (!Page.IsValid)
            {
                return;
            }
            string authorEmail;
            try
            {
                // Decryption reads the first 16 bytes as the IV and the rest as AES data, as
                // Encryption writes them. Bad base64 or too little data throws, and the catch
                // below ends the click silently.
                authorEmail = StringHelpers.Decryption(Convert.FromBase64String(hfContactFormID.Value), "CONTACT_ENCRYPTION_KEY_PLACEHOLDER");
            }
            catch (Exception)
            {
                return;
            }
            StringBuilder body = new StringBuilder();
            foreach (TextBox field in new[] { tbContactFormYourName, tbContactFormYourEmail, tbContactFormCompany, tbContactFormStreet, tbContactFormCity, tbContactFormRegion, tbContactFormCountry, tbContactFormPostalCode, tbContactFormTelephone, tbContactFormMobile, tbContactFormWebsite, tbContactFormMessage })
            {
                if (field.Text.Length > 0)
                {
                    // Each line reads "<label>: <value>". The label comes from the resource key of
                    // the field's ID minus its first two characters, so tbContactFormCity uses
                    // ContactFormCity.Text. Text is not trimmed, so a field holding only spaces is
                    // still listed.
                    body.AppendLine(Localization.GetString(field.ID.Substring(2) + ".Text", MainControlResxFile) + ": " + field.Text);
                }
            }
            // The subject goes in separately from the body. The decrypted author address is the
            // last argument.
            new SmtpSystemNotifications(PortalSettings, GetPortalSettings(), GetModuleSettings(), GetCurrentArticle(), NotificationType.ContactAuthor, ModuleId, TabId, tbContactFormSubject.Text, body.ToString(), true, authorEmail).SendMail(null);
            lblMessageSent.Text = Localization.GetString("ContactFormMessageSent.Text", MainControlResxFile);
            // The panels switch by inline display style, so both stay in the page.
            pnlContactFormMessageSent.Style["display"] = "block";
            pnlContactInputForm.Style["display"] = "none";
        }

        /// <summary>A required agreement (terms and conditions, email use) must be checked.</summary>
        protected void CvContactFormAgreement_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // Both agreement validators share this handler. The source picks the checkbox, and any
            // source other than the terms validator reads the email-use box.
            args.IsValid = (source == cvContactFormTermsAndConditionsAgreement ? cbContactFormTermsAndConditionsAgreement : cbContactFormEmailUseAgreement).Checked;
        }

        protected void CvContactFormCaptcha_ServerValidate(object source, ServerValidateEventArgs args)
        {
            args.IsValid = IsCaptchaAnswered(hfContactFormCaptchaResponse.Value);
        }

        /// <summary>Whether a reCAPTCHA answer passes the verify service (appSetting ReCaptchaVerifyUrl).</summary>
        private bool IsCaptchaAnswered(string response)
        {
            // The secret key is stored encoded in the portal settings and is decoded on each
            // check.
            string secret = DataAccess.DecodeData(GetPortalSettings().GoogleRecaptchaSecretKey, StringTable.StringLookup.Get(21556), StringTable.StringLookup.Get(21624), StringTable.StringLookup.Get(21660), 2, ".", 128);
            using (WebClient client = new WebClient())
            {
                // The secret and the answer are URL-escaped into one GET request. A failed request
                // throws out of the validator.
                string json = client.DownloadString(ConfigurationManager.AppSettings["ReCaptchaVerifyUrl"] + "?secret=" + Uri.EscapeDataString(secret) + "&response=" + Uri.EscapeDataString(response));
                return JsonConvert.DeserializeObject<ReCaptchtaResponse>(json).Success;
            }
        }
    }
}
