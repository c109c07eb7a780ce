namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Which dates of event articles a list or count includes.</summary>
    public enum EventsFilterType
    {
        AllEvents,
        AllFutureEvents
    }
}
