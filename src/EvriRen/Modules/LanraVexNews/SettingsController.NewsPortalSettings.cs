using System;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class SettingsController
    {
        /// <summary>
        /// The module's settings shared by all its instances in a portal. Each property is a setting of the same name;
        /// its initial value is the default used when the portal has no row for it.
        /// </summary>
        public class NewsPortalSettings
        {
            public bool DaylightSavingTime { get; set; } = false;
            public bool UseAdminNoSkinUrl { get; set; } = false;
            public string PageTitleTemplate { get; set; } = string.Empty;
            public string TitleItemSeparator { get; set; } = "-";
            public bool IncludePageNumberInPageTitle { get; set; } = false;
            public bool DisableApplicationCookies { get; set; } = false;
            public bool DisableSocialMediaBoxSharingButtons { get; set; } = false;
            public string GoogleAPIKey { get; set; } = string.Empty;
            public string GoogleRecaptchaSiteKey { get; set; } = string.Empty;
            public string GoogleRecaptchaSecretKey { get; set; } = string.Empty;
            public string NotificationProvider { get; set; } = Notifications.NotificationProvider.DNN;
            public bool ArticleAuthorCommentApproveConfirm { get; set; } = false;
            public bool EventRegistrationEnableCaptcha { get; set; } = false;
            public bool DoubleOptInUserVerification { get; set; } = false;
            public bool PaymentEnabled { get; set; } = false;
            public PaymentType PaymentType { get; set; } = PaymentType.Offline;
            public string PaymentCurrency { get; set; } = "USD";
            /// <summary>Tax on event registrations in percent; 0 for none.</summary>
            public decimal PaymentTaxRate { get; set; } = 0m;

            /// <summary>A property of the user's DNN profile; empty when the user has none.</summary>
            public string GetProfilePropertyValue(UserInfo user, string propertyName)
            {
                if (user == null || user.Profile == null)
                {
                    return string.Empty;
                }
                var property = user.Profile.GetProperty(propertyName);
                return property == null || property.PropertyValue == null ? string.Empty : property.PropertyValue;
            }

            public TaxInfo GetPortalTaxInfo(UserInfo user, bool isVersion733OrGreater, bool isRegisteredUser)
            {
                return new TaxInfo { IsValid = true, TaxExists = PaymentTaxRate > 0, TaxValue = PaymentTaxRate / 100 };
            }
        }
    }
}
