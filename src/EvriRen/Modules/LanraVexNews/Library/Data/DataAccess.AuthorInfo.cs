namespace EvriRen.Modules.LanraVexNews.Library.Data
{
    public static partial class DataAccess
    {
        /// <summary>The DNN user and portal of a module author.</summary>
        public class AuthorInfo
        {
            public int UserId { get; set; }

            public int PortalId { get; set; }
        }
    }
}
