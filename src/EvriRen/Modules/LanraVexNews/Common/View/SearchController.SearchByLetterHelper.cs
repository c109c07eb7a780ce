/*
 * Supplies the letters of a search-by-letter module, both as one string and as a list of
 * one-letter strings, always the Latin letters A to Z.
 */
using System.Collections.Generic;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public partial class SearchController
    {
        /// <summary>The letters a search-by-letter module offers.</summary>
        public class SearchByLetterHelper
        {
            private const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            public SearchByLetterHelper(PortalSettings portalSettings, SearchSettings searchSettings)
            {
                SearchAlphabet = Letters;
                SearchAlphabetList = new List<string>();
                // Each char of Letters becomes its own entry, so the list holds 26 one-letter
                // strings in alphabetical order.
                foreach (char letter in Letters)
                {
                    SearchAlphabetList.Add(letter.ToString());
                }
            }

            public string SearchAlphabet { get; private set; }

            public List<string> SearchAlphabetList { get; private set; }
        }
    }
}
