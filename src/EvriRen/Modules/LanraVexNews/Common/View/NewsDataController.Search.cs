using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public partial class NewsDataController
    {
        private static readonly string[] SearchColumns = { "Title", "SubTitle", "Summary", "Article" };

        /// <summary>
        /// The visible articles and event dates (as the search module says) that match a search, in the list's order:
        /// SearchFieldValue in the title, subtitle, summary or text (a quoted phrase as a whole, else any of its words);
        /// ByLetter, the title's first letter ("0-9": none of Alphabet's letters; "*" and "-": any); the date
        /// conditions; and the article ids that ArticlesQuery (the advanced custom-field search) selects, instead of
        /// the text when IsOrBetweenElements. Values go into the SQL as escaped literals.
        /// </summary>
        public NewsArticles SearchNewsContent(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, SearchController.SearchSettings searchSettings, CustomFieldsFilter customFieldsFilter, CustomFieldsDB.CustomFieldsSearchOptions searchOptions)
        {
            if (!searchSettings.SearchArticles && !searchSettings.SearchEvents)
            {
                return new NewsArticles();
            }
            List<string> conditions = new List<string>();
            string text = SearchTextCondition(customFieldsFilter.SearchFieldValue);
            string articles = string.IsNullOrEmpty(searchOptions.ArticlesQuery) ? null
                : "a.[ArticleID] IN (" + Regex.Replace(searchOptions.ArticlesQuery, @"'(?:[^']|'')*'|\bN(?=')", match => match.Value == "N" ? string.Empty : match.Value) + ")";
            if (text != null && articles != null && searchOptions.IsOrBetweenElements)
            {
                conditions.Add("(" + text + " OR " + articles + ")");
            }
            else
            {
                conditions.AddRange(new[] { text, articles });
            }

            string letter = customFieldsFilter.ByLetter;
            if (letter == StringHelpers.StringHelpers.SearchAlphabetMore)
            {
                conditions.Add("instr(" + SqlText(customFieldsFilter.Alphabet) + ", upper(substr(a.[Title], 1, 1))) = 0");
            }
            else if (!string.IsNullOrEmpty(letter) && letter != StringHelpers.StringHelpers.SearchAlphabetLess && letter != StringHelpers.StringHelpers.SearchAlphabetDefaultIfNotApplicable)
            {
                conditions.Add("upper(substr(a.[Title], 1, 1)) = " + SqlText(letter.ToUpperInvariant()));
            }

            // the date conditions Page_Init writes: [column]>=CAST('<invariant date>' AS datetime)
            foreach (string dates in new[] { customFieldsFilter.ByNewsPublishDate, customFieldsFilter.ByNewsDateAdded, customFieldsFilter.ByNewsExpireDate, customFieldsFilter.ByNewsLastModified })
            {
                if (!string.IsNullOrEmpty(dates))
                {
                    conditions.Add(Regex.Replace(dates, @"CAST\('([^']*)' AS datetime\)", match => SqlText(DataConnection.ToDbDate(DateTime.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture))))
                        .Replace("[date]", "a.[PublishDate]").Replace("[expdate]", "a.[ExpireDate]").Replace("[DateAdded]", "a.[DateAdded]").Replace("[LastModified]", "a.[LastModified]"));
                }
            }
            if (customFieldsFilter.ByEventStartDate && customFieldsFilter.EventFromDateTime.HasValue)
            {
                conditions.Add("e.[StartDate] >= " + SqlText(DataConnection.ToDbDate(customFieldsFilter.EventFromDateTime.Value)));
            }
            if (customFieldsFilter.ByEventStartDate && customFieldsFilter.EventToDateTime.HasValue)
            {
                conditions.Add("e.[StartDate] <= " + SqlText(DataConnection.ToDbDate(customFieldsFilter.EventToDateTime.Value)));
            }

            conditions.RemoveAll(condition => condition == null);
            return LoadList(portalId, moduleSettings, permissions, searchOptions.ItemsFrom, searchOptions.ItemsTo, searchOptions.DNNUserID, searchOptions.DNNGroupID,
                searchSettings.SearchArticles, searchSettings.SearchEvents, conditions.Count == 0 ? null : string.Join(" AND ", conditions));
        }

        /// <summary>The text of a search (' "a phrase"' or ' word word') found in any search column; null for none.</summary>
        private static string SearchTextCondition(string searchFieldValue)
        {
            string value = (searchFieldValue ?? string.Empty).Trim();
            List<string> terms = value.StartsWith("\"") ? new List<string> { value.Trim('"') } : StringHelpers.StringHelpers.GetSearchConditionPhrase(value);
            List<string> matches = new List<string>();
            foreach (string term in terms)
            {
                string like = SqlText("%" + term.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%") + " ESCAPE '\\'";
                foreach (string column in SearchColumns)
                {
                    matches.Add("a.[" + column + "] LIKE " + like);
                }
            }
            return matches.Count == 0 || terms.Contains(string.Empty) ? null : "(" + string.Join(" OR ", matches) + ")";
        }

        private static string SqlText(string value)
        {
            return "'" + value.Replace("'", "''") + "'";
        }
    }
}
