/*
 * Seeds five dated articles and two custom fields, then runs each query through a fresh module and
 * compares the titles listed, in page order, with the expected ranking. The tests cover phrase
 * against word ranking, custom-field conditions joined by and or or, apostrophes, blank and
 * unmatched terms, first-letter search, and concurrent search and plain requests on one module.
 * Most tests also require the site's log to hold no exception.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>The site with articles to search and two custom fields (1: colour, text; 2: rooms, number).</summary>
    public sealed class SearchSite : Site
    {
        public SearchSite()
        {
            // Publish dates run from five days ago, for article 1, to one day ago, for article 3.
            // The custom values give Red house colour red and 3 rooms, Tom's cabin dark red and 2
            // rooms, and Garden tools 3 rooms with no colour.
            Sql("DELETE FROM [LanraVexNews_ArticleCategories]; DELETE FROM [LanraVexNews_Articles];" +
                "INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [Summary], [PublishDate]) VALUES " +
                "(1, 0, 1, 'Green garden tour', 'a', datetime('now', '-5 days'))," +
                "(2, 0, 1, 'Our green garden party', 'b', datetime('now', '-4 days'))," +
                "(3, 0, 1, 'Garden tools', 'c', datetime('now', '-1 days'))," +
                "(4, 0, 1, 'Tom''s cabin', 'd', datetime('now', '-3 days'))," +
                "(5, 0, 1, 'Red house', 'e', datetime('now', '-2 days'));" +
                "INSERT INTO [LanraVexNews_CustomFields] ([CustomFieldID], [TemplateGroupID], [ControlTypeID], [Label]) VALUES (1, 1, 1, 'Colour'), (2, 1, 2, 'Rooms');" +
                "INSERT INTO [LanraVexNews_CustomFieldValues] ([ArticleID], [CustomFieldID], [Value], [NumericValue]) VALUES " +
                "(5, 1, 'red', NULL), (5, 2, NULL, 3), (4, 1, 'dark red', NULL), (4, 2, NULL, 2), (3, 2, NULL, 3);");
        }
    }

    public class SearchTests : IClassFixture<SearchSite>
    {
        /// <summary>
        /// Only "cabin" is looked for, so the match does not depend on how the page writes the
        /// apostrophe in Tom's cabin.
        /// </summary>
        private static readonly string[] Titles = { "Green garden tour", "Our green garden party", "Garden tools", "cabin", "Red house" };
        private readonly SearchSite site;

        public SearchTests(SearchSite site)
        {
            this.site = site;
        }

        /// <summary>Opens a new module's page with the query (its module id for {mid}); the module has the settings.</summary>
        private Browser Search(string query, params string[] settings)
        {
            // Each "Name=Value" becomes a settings row whose @id AddModuleWithSql replaces with
            // the new id. That id also fills tabid, Event and any {mid} in the query, so
            // "SearchCF={mid}" on module 105 sends SearchCF=105.
            int id = site.AddModuleWithSql(string.Concat(settings.Select(setting => setting.Split('=')).Select(pair =>
                "INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (@id, '" + pair[0] + "', '" + pair[1] + "');")));
            return site.Browse().Get("/Default.aspx?tabid=" + id + "&Event=" + id + "&SRC=1&" + query.Replace("{mid}", id.ToString()));
        }

        private static string[] Listed(Browser page)
        {
            // Only the text from the list panel onward is searched, so titles elsewhere in the
            // page are ignored; a page without the panel makes Substring throw.
            string list = page.Html.Substring(page.Html.IndexOf("pnlListArticles"));
            // Titles found are ordered by their first position in that text, which gives the
            // listing order.
            return Titles.Where(list.Contains).OrderBy(list.IndexOf).ToArray();
        }

        private void AssertNoException()
        {
            Assert.Null(site.Sql("SELECT group_concat([Message]) FROM [LanraVexNews_Log] WHERE [LogType] = 'Exception'") as string);
        }

        [Fact]
        public void PhraseMatchesComeFirstThenWordMatches()
        {
            Browser phrase = Search("SearchControl=Green+Garden");
            Browser word = Search("SearchControl=garden");

            // The phrase matches come before the word-only match, Garden tools. Within the phrase
            // matches, the newer party (4 days old) comes before the tour (5 days old).
            Assert.Equal(new[] { "Our green garden party", "Green garden tour", "Garden tools" }, Listed(phrase));
            Assert.Contains("Found articles: 3", phrase.Html);
            // With a single word, all three match alike and are listed newest first: 1, 4, then 5
            // days old.
            Assert.Equal(new[] { "Garden tools", "Our green garden party", "Green garden tour" }, Listed(word));
            AssertNoException();
        }

        [Fact]
        public void AdvancedSearchJoinsTheFieldConditionsByTheOperator()
        {
            Browser and = Search("SearchCF={mid}&text_1=red&int_2=3&cfoperator=and", "FieldsTemplateID=1");
            Browser or = Search("SearchCF={mid}&text_1=red&int_2=3&cfoperator=or", "FieldsTemplateID=1");

            // And needs both conditions: only Red house is red with 3 rooms, since Tom's cabin has
            // 2 rooms and Garden tools has no colour.
            Assert.Equal(new[] { "Red house" }, Listed(and));
            Assert.Contains("Found articles: 1", and.Html);
            // Or takes either: Garden tools by rooms, Red house by both, and Tom's cabin because
            // "dark red" contains red. They are listed newest first.
            Assert.Equal(new[] { "Garden tools", "Red house", "cabin" }, Listed(or));
            AssertNoException();
        }

        [Fact]
        public void QuotesEmptyTermsAndMisses()
        {
            // %27 is an apostrophe, sent here in the search box and next in a custom field value;
            // the first search finds Tom's cabin, and the second finds nothing.
            Assert.Equal(new[] { "cabin" }, Listed(Search("SearchControl=tom%27s")));
            Assert.Contains("Found articles: 0", Search("SearchCF={mid}&text_1=o%27red", "FieldsTemplateID=1").Html);
            Assert.Contains("Found articles: 0", Search("SearchControl=zebra").Html);
            // "+++" decodes to three spaces, a blank term that yields no list and no count.
            Browser empty = Search("SearchControl=+++");
            Assert.Empty(Listed(empty));
            Assert.DoesNotContain("Found articles", empty.Html);
            AssertNoException();
        }

        [Fact]
        public void SearchesAndPlainListsAtOnceEachListTheirOwn()
        {
            int id = site.AddModuleWithSql("");
            string[] urls = { "/Default.aspx?tabid=" + id + "&Event=" + id + "&SRC=1&SearchControl=garden", "/Default.aspx?tabid=" + id };

            for (int round = 0; round < 4; round++)
            {
                // Eight requests run at once, alternating search and plain list, each from its own
                // browser.
                Task<Browser>[] pages = Enumerable.Range(0, 8).Select(i => Task.Run(() => site.Browse().Get(urls[i % 2]))).ToArray();
                // The search lists the 3 garden articles and the plain list all 5; four rounds
                // repeat the mix so results from concurrent requests on one module must not leak
                // into each other.
                Assert.Equal(new[] { 3, 5, 3, 5, 3, 5, 3, 5 }, pages.Select(page => Listed(page.Result).Length));
            }
        }

        [Fact]
        public void FirstLetterSearchListsTitlesStartingWithTheLetter()
        {
            // Only titles beginning with G match, newest first; Our green garden party has the
            // letter only inside.
            Assert.Equal(new[] { "Garden tools", "Green garden tour" }, Listed(Search("SearchControl=g", "SearchType=ByLetter")));
            AssertNoException();
        }
    }
}
