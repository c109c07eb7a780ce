namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Formats of the list filters' query-string values.</summary>
    public static class NewsHelpers
    {
        /// <summary>Separator of the parts of the Date (d-m-y) and Month (m-y) values.</summary>
        public const string DateValueSep = "-";
    }
}
