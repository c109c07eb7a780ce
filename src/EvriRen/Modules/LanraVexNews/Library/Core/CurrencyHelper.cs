using System.Globalization;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public static class CurrencyHelper
    {
        /// <summary>Where the culture writes the currency symbol: "prefix" ($1) or "suffix" (1 €).</summary>
        public static string PrefixPattern(CultureInfo culture)
        {
            // CurrencyPositivePattern: 0 "$n", 1 "n$", 2 "$ n", 3 "n $"
            int pattern = culture.NumberFormat.CurrencyPositivePattern;
            return pattern == 0 || pattern == 2 ? "prefix" : "suffix";
        }
    }
}
