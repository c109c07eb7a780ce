using System;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>
    /// Article filters of a search: text, first letter, date ranges (SQL conditions) and ordering.
    /// </summary>
    public class CustomFieldsFilter
    {
        public string SearchFieldValue { get; set; }

        public string Alphabet { get; set; }

        public string ByLetter { get; set; }

        public string ByNewsPublishDate { get; set; }

        public string ByNewsDateAdded { get; set; }

        public string ByNewsExpireDate { get; set; }

        public string ByNewsLastModified { get; set; }

        public bool ByEventStartDate { get; set; }

        public DateTime? EventFromDateTime { get; set; }

        public DateTime? EventToDateTime { get; set; }

        public int OrderByID { get; set; }
    }
}
