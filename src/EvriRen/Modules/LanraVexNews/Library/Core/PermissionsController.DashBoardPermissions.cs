namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class PermissionsController
    {
        /// <summary>Dashboard links a user who is not an administrator gets (GetCanAddEditArticles).</summary>
        public class DashBoardPermissions
        {
            public bool HasEditCategories { get; set; }

            public bool ExistsEventWithRegistration { get; set; }
        }
    }
}
