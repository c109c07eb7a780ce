namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// How an event's registration price is worked out.
    /// </summary>
    public enum PaymentByType
    {
        FixedPrice,
        Attendees,
        DateRestriction,
        SquareOnline
    }
}
