namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// The tax that applies to a user's event registration.
    /// </summary>
    public class TaxInfo
    {
        /// <summary>False when the tax cannot be worked out (Message says why).</summary>
        public bool IsValid { get; set; }

        public string Message { get; set; }

        public bool TaxExists { get; set; }

        /// <summary>Tax rate as a fraction (0.2 = 20 %).</summary>
        public decimal TaxValue { get; set; }
    }
}
