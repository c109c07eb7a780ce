namespace EvriRen.Modules.LanraVexNews.Events
{
    /// <summary>
    /// Who asks to see the sign-up of which event occurrence.
    /// </summary>
    public class EventSignUpParameters
    {
        public int News_ModuleID { get; set; }

        public int PortalID { get; set; }

        public int UserID { get; set; }

        public int ArticleID { get; set; }

        public int? RecurringID { get; set; }

        public bool IsAdminOrSuperUser { get; set; }
    }
}
