namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// The portal's payment method for event registrations.
    /// </summary>
    public enum PaymentType
    {
        Offline,
        PayPal
    }
}
