using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.StringHelpers
{
    /// <summary>
    /// String, template-token, query-string and SQL-value helpers of the module.
    /// </summary>
    public static class StringHelpers
    {
        /// <summary>Part of the module's OrderPosts setting that sorts the list by a custom field.</summary>
        public const string FILTER_VALUE_OrderByCustomField = "CustomField";

        /// <summary>Value of the PastEventsLimit setting that limits past events to PastEventsLimitDays days.</summary>
        public const string OPTION_LIMIT_EVENTS_BY_DATE = "limit";

        /// <summary>SearchSettings.SearchType of a search module that searches by first letter.</summary>
        public const string SearchType_SearchByLetter = "ByLetter";

        // by-letter search: the terms a search link can carry besides a letter, and the ByLetter filter values they give
        public const string SearchAlphabetMore = "0-9";
        public const string SearchAlphabetCfLess = "empty";
        public const string SearchAlphabetLess = "-";
        public const string SearchAlphabetArticlesLess = "all";
        public const string SearchAlphabetDefaultIfNotApplicable = "*";

        private static readonly DateTime SqlMinDate = new DateTime(1753, 1, 1);
        private static readonly DateTime SqlMaxDate = new DateTime(9999, 12, 31, 23, 59, 59);

        #region template tokens

        /// <summary>Removes every block from startToken to the next endToken, both tokens included.</summary>
        public static void RemovePartTokens(string startToken, string endToken, ref string text)
        {
            RemoveBlocks(startToken, endToken, ref text, StringComparison.Ordinal);
        }

        public static void RemovePartTokensCaseInsensitive(string startToken, string endToken, ref string text)
        {
            RemoveBlocks(startToken, endToken, ref text, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Removes every token that starts with startToken and ends with the next endToken (e.g. "[DATE:" .. "]").</summary>
        public static void RemoveSingleToken(string startToken, string endToken, ref string text)
        {
            RemoveBlocks(startToken, endToken, ref text, StringComparison.Ordinal);
        }

        /// <summary>
        /// Removes every startToken and the first endToken after it, keeping what is between them; a startToken with no
        /// endToken after it is removed alone.
        /// </summary>
        public static void RemoveOnlyTokens(string startToken, string endToken, ref string text)
        {
            RemoveTokens(startToken, endToken, ref text, false, StringComparison.Ordinal);
        }

        /// <summary>Like RemoveOnlyTokens, but a startToken is removed only together with an endToken after it.</summary>
        public static void RemoveOnlyAsPairTokens(string startToken, string endToken, ref string text)
        {
            RemoveTokens(startToken, endToken, ref text, true, StringComparison.Ordinal);
        }

        public static void RemoveOnlyAsPairTokensCaseInsensitive(string startToken, string endToken, ref string text)
        {
            RemoveTokens(startToken, endToken, ref text, true, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces every token startToken + format + endToken with the date in that format (a leading ":" of the
        /// format is dropped), e.g. "[DATE:dd.MM.yyyy]".
        /// </summary>
        public static void ReplaceTokenWithDateFormat(string startToken, string endToken, ref string text, DateTime date)
        {
            int start = text.IndexOf(startToken, StringComparison.Ordinal);
            while (start != -1)
            {
                int end = text.IndexOf(endToken, start + startToken.Length, StringComparison.Ordinal);
                if (end == -1)
                {
                    break;
                }
                string format = text.Substring(start + startToken.Length, end - start - startToken.Length);
                if (format.StartsWith(":"))
                {
                    format = format.Substring(1);
                }
                string value;
                try
                {
                    value = string.IsNullOrEmpty(format) ? date.ToString() : date.ToString(format);
                }
                catch (FormatException)
                {
                    value = date.ToString();
                }
                text = text.Remove(start, end + endToken.Length - start).Insert(start, value);
                start = text.IndexOf(startToken, start + value.Length, StringComparison.Ordinal);
            }
        }

        /// <summary>Replaces the localization tokens [RESX:Key] with the text of Key in the resource file.</summary>
        public static void TemplateReplaceStaticLocalizations(ref string html, string resxFile)
        {
            html = TemplateReplaceStaticLocalizations(html, resxFile);
        }

        public static string TemplateReplaceStaticLocalizations(string html, string resxFile)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            return Regex.Replace(html, @"\[RESX:([^\]]+)\]", m => DotNetNuke.Services.Localization.Localization.GetString(m.Groups[1].Value, resxFile));
        }

        /// <summary>
        /// Replaces the portal's custom tokens [CUSTOMTOKEN:Name] with their HTML (table LanraVexNews_CustomTokens);
        /// an unknown name gives "".
        /// </summary>
        public static void TemplateReplaceCustomTokens(ref string html, int portalId)
        {
            if (string.IsNullOrEmpty(html) || html.IndexOf("[CUSTOMTOKEN:", StringComparison.OrdinalIgnoreCase) == -1)
            {
                return;
            }
            Dictionary<string, string> tokens = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (System.Data.DataRow row in DataConnection.ExecuteTable("SELECT [TokenName], [TokenValue] FROM [LanraVexNews_CustomTokens] WHERE [PortalID] = @PortalID", "@PortalID", portalId).Rows)
            {
                tokens[Convert.ToString(row["TokenName"])] = Convert.ToString(row["TokenValue"]);
            }
            html = Regex.Replace(html, @"\[CUSTOMTOKEN:([^\]]+)\]", m =>
            {
                string value;
                return tokens.TryGetValue(m.Groups[1].Value, out value) ? value : string.Empty;
            }, RegexOptions.IgnoreCase);
        }

        private static void RemoveBlocks(string startToken, string endToken, ref string text, StringComparison comparison)
        {
            int start = text.IndexOf(startToken, comparison);
            while (start != -1)
            {
                int end = text.IndexOf(endToken, start + startToken.Length, comparison);
                if (end == -1)
                {
                    break;
                }
                text = text.Remove(start, end + endToken.Length - start);
                start = text.IndexOf(startToken, start, comparison);
            }
        }

        private static void RemoveTokens(string startToken, string endToken, ref string text, bool onlyPairs, StringComparison comparison)
        {
            int start = text.IndexOf(startToken, comparison);
            while (start != -1)
            {
                int end = text.IndexOf(endToken, start + startToken.Length, comparison);
                if (end != -1)
                {
                    text = text.Remove(end, endToken.Length);
                }
                else if (onlyPairs)
                {
                    break;
                }
                text = text.Remove(start, startToken.Length);
                start = text.IndexOf(startToken, start, comparison);
            }
        }

        #endregion

        #region strings

        public static bool Contains(string text, string value, StringComparison comparison)
        {
            return text != null && text.IndexOf(value, comparison) != -1;
        }

        public static string ReplaceFirst(string text, string search, string replace)
        {
            int index = text.IndexOf(search, StringComparison.Ordinal);
            if (index == -1)
            {
                return text;
            }
            return text.Substring(0, index) + replace + text.Substring(index + search.Length);
        }

        /// <summary>The text cut to maxLength characters (at the last space when there is one) followed by "...".</summary>
        public static string StringCut(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
            {
                return text;
            }
            string cut = text.Substring(0, maxLength);
            int space = cut.LastIndexOf(' ');
            if (space > 0)
            {
                cut = cut.Substring(0, space);
            }
            return cut.TrimEnd() + "...";
        }

        /// <summary>Replaces each key of the SEO replacement list by its value.</summary>
        public static string ReplaceCharacters(string text, Dictionary<string, string> replacements)
        {
            if (string.IsNullOrEmpty(text) || replacements == null)
            {
                return text;
            }
            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                if (!string.IsNullOrEmpty(replacement.Key))
                {
                    text = text.Replace(replacement.Key, replacement.Value);
                }
            }
            return text;
        }

        /// <summary>A name as a URL slug: accents removed, letters and digits kept, everything else turned into single hyphens.</summary>
        public static string CleanNameForURLQuery(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            string decomposed = HttpUtility.HtmlDecode(name).Normalize(NormalizationForm.FormD);
            StringBuilder slug = new StringBuilder();
            foreach (char c in decomposed)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                {
                    continue;
                }
                if (char.IsLetterOrDigit(c))
                {
                    slug.Append(c);
                }
                else if (slug.Length > 0 && slug[slug.Length - 1] != '-')
                {
                    slug.Append('-');
                }
            }
            return HttpUtility.UrlEncode(slug.ToString().Trim('-').Normalize(NormalizationForm.FormC));
        }

        /// <summary>The text as the content of a JavaScript string literal (single or double quoted).</summary>
        public static string EscapeJavaScriptString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text.Replace("\\", "\\\\")
                .Replace("'", "\\'")
                .Replace("\"", "\\\"")
                .Replace("\r", "\\r")
                .Replace("\n", "\\n")
                .Replace("</", "<\\/");
        }

        /// <summary>True when the text holds markup or script that must not be echoed into a page.</summary>
        public static bool IsXSSAttack(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            string decoded = HttpUtility.UrlDecode(HttpUtility.HtmlDecode(text)).ToLowerInvariant();
            return decoded.IndexOfAny(new[] { '<', '>', '"', '\'' }) != -1
                || decoded.Contains("javascript:")
                || decoded.Contains("vbscript:")
                || decoded.Contains("expression(")
                || Regex.IsMatch(decoded, @"\bon[a-z]+\s*=");
        }

        /// <summary>A size in bytes as "12 KB", "1.5 MB"...</summary>
        public static string HumanReadableFileSize(double bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            int unit = 0;
            while (bytes >= 1024 && unit < units.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }
            return bytes.ToString(unit == 0 ? "0" : "0.##") + " " + units[unit];
        }

        /// <summary>The text encrypted with AES under a key derived from the passphrase; the 16-byte IV comes first.</summary>
        public static byte[] Encryption(string text, string passphrase)
        {
            using (Aes aes = Aes.Create())
            {
                using (SHA256 sha = SHA256.Create())
                {
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(passphrase));
                }
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return output.ToArray();
                }
            }
        }

        /// <summary>The text of an Encryption result under the same passphrase.</summary>
        public static string Decryption(byte[] data, string passphrase)
        {
            using (Aes aes = Aes.Create())
            {
                using (SHA256 sha = SHA256.Create())
                {
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(passphrase));
                }
                byte[] iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                }
            }
        }

        #endregion

        #region search phrases

        /// <summary>The words of a search term, without quotes, each once.</summary>
        public static List<string> GetSearchConditionPhrase(string searchTerm)
        {
            if (string.IsNullOrEmpty(searchTerm))
            {
                return new List<string>();
            }
            return searchTerm.Replace("\"", " ")
                .Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>The whole term as one quoted phrase ("word1 word2") when it has more than one word, else "".</summary>
        public static string GetSearchQuotationConditionPhrase(string searchTerm)
        {
            List<string> words = GetSearchConditionPhrase(searchTerm);
            if (words.Count < 2)
            {
                return string.Empty;
            }
            return "\"" + string.Join(" ", searchTerm.Replace("\"", " ").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) + "\"";
        }

        #endregion

        #region SQL values

        /// <summary>Parses a positive int (an id).</summary>
        public static bool TryParseIntPrimaryKeySql(string value, out int result)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && result > 0;
        }

        public static bool IsValidSqlPrimaryKey(string value)
        {
            int result;
            return TryParseIntPrimaryKeySql(value, out result);
        }

        /// <summary>Parses an int as SQL's int column holds it.</summary>
        public static bool ConvertToIntSql(string value, out int result)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>True when the value is a valid id (positive).</summary>
        public static bool CheckIntPKSql(int value, out int result)
        {
            result = value;
            return value > 0;
        }

        /// <summary>True when the date fits SQL Server's datetime range.</summary>
        public static bool CheckSQLDateTimeRange(DateTime value)
        {
            return value >= SqlMinDate && value <= SqlMaxDate;
        }

        #endregion

        #region files

        public static string RemoveInvalidFileNameCharacters(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            // the characters Windows forbids too, so that names stay portable
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(fileName.Where(c => !invalid.Contains(c)).ToArray());
        }

        /// <summary>fileName + extension, or fileName_1 + extension, _2... when a file of that name is in the folder.</summary>
        public static string GetAvailableFileName(string folderPath, string fileName, string extension)
        {
            string candidate = fileName + extension;
            int counter = 1;
            while (File.Exists(Path.Combine(folderPath, candidate)))
            {
                candidate = fileName + "_" + counter + extension;
                counter++;
            }
            return candidate;
        }

        #endregion

        #region environment

        /// <summary>A culture whose currency is the ISO currency code given (the current culture when it uses it).</summary>
        public static CultureInfo GetCultureInfo(string currencyCode)
        {
            if (UsesCurrency(CultureInfo.CurrentCulture, currencyCode))
            {
                return CultureInfo.CurrentCulture;
            }
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                if (UsesCurrency(culture, currencyCode))
                {
                    return culture;
                }
            }
            return CultureInfo.CurrentCulture;
        }

        /// <summary>True when the DNN host is version 7.3.3 or later.</summary>
        public static bool IsVersion733OrGreater()
        {
            return typeof(DotNetNuke.Common.Globals).Assembly.GetName().Version >= new Version(7, 3, 3);
        }

        private static bool UsesCurrency(CultureInfo culture, string currencyCode)
        {
            if (culture.IsNeutralCulture || culture.LCID == CultureInfo.InvariantCulture.LCID)
            {
                return false;
            }
            try
            {
                return string.Equals(new RegionInfo(culture.Name).ISOCurrencySymbol, currencyCode, StringComparison.OrdinalIgnoreCase);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        #endregion
    }
}
