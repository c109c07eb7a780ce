namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>
    /// The module's string table. Ids are the offsets the obfuscator gave each string; the three accessors
    /// are names the obfuscator gave to one lookup.
    /// </summary>
    internal static partial class StringTable
    {
        internal static partial class StringLookup
        {
            internal static string Get(int id)
            {
                string value;
                if (formStrings.TryGetValue(id, out value) || pageStrings.TryGetValue(id, out value))
                {
                    return value;
                }
                return string.Empty;
            }

            internal static string GetString(int id)
            {
                return Get(id);
            }

            internal static string tTVXHnELMg(int id)
            {
                return Get(id);
            }
        }
    }
}
