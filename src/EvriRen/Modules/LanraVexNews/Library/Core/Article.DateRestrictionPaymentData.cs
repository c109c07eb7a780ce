using System;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class Article
    {
        /// <summary>Ticket prices of an event whose price depends on the registration date.</summary>
        public class DateRestrictionPaymentData
        {
            public decimal LowestPrice { get; set; }

            public decimal HighestPrice { get; set; }

            public void ConvertToViewSpecificData()
            {
                throw new NotImplementedException("Event payment");
            }

            public string ViewHtml(int moduleId, int articleId, int? recurringId, string formClientId, string selectedPaymentClientId, string numberOfTicketsClientId, string controlIdToRunJsFunction, int lowestRegistrationPrice, int highestRegistrationPrice)
            {
                throw new NotImplementedException("Event payment");
            }
        }
    }
}
