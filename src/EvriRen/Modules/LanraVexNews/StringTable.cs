namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>
    /// The module's string table: each text by its id.
    /// </summary>
    internal static partial class StringTable
    {
        internal static partial class StringLookup
        {
            /// <summary>
            /// Looks in formStrings before pageStrings, so an id present in both yields the form
            /// text. An unknown id yields an empty string, never null.
            /// </summary>
            internal static string Get(int id)
            {
                string value;
                if (formStrings.TryGetValue(id, out value) || pageStrings.TryGetValue(id, out value))
                {
                    return value;
                }
                return string.Empty;
            }
        }
    }
}
