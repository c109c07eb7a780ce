namespace EvriRen.Modules.LanraVexNews.Events
{
    /// <summary>
    /// What a user may see and do with an event's sign-up.
    /// </summary>
    public class EventSignUpViewData
    {
        public bool CanViewArticle { get; set; }

        public bool IsRegistrationEnabled { get; set; }

        public bool HasRegistrationRights { get; set; }
    }
}
