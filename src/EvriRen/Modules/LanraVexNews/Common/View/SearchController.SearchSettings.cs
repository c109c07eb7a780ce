namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public partial class SearchController
    {
        /// <summary>What a search module searches (articles and events unless set otherwise).</summary>
        public class SearchSettings
        {
            public int ModuleID { get; set; }

            public bool SearchArticles { get; set; } = true;

            public bool SearchEvents { get; set; } = true;

            public int? SearchEventsLimitByDays { get; set; }

            /// <summary>Kind of search (e.g. StringHelpers.SearchType_SearchByLetter).</summary>
            public string SearchType { get; set; }

            /// <summary>Custom-field template of the advanced search form; null for none.</summary>
            public int? FieldsTemplateID { get; set; }

            public bool UseCategoriesFieldTemplates { get; set; }

            /// <summary>Custom-field conditions of the advanced search are joined by OR (else AND).</summary>
            public bool CFUseORBetweenElements { get; set; }

            /// <summary>The advanced search looks only in the fields of the form's custom-field template.</summary>
            public bool SearchOnlySelectedCFGroup { get; set; }
        }
    }
}
