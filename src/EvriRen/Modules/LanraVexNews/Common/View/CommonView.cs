using System.Web;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Helpers of a module placed on a DNN social page (a user's profile or a social group).</summary>
    public static class CommonView
    {
        /// <summary>
        /// The social key of the request: "groupid=[id]" on a group page, else "UserId=[id]" on a profile page, else
        /// empty. The ids go to userId / groupId (0 when absent).
        /// </summary>
        public static string GetSocialQueryString(HttpRequest request, out int userId, out int groupId)
        {
            userId = 0;
            groupId = 0;
            if (int.TryParse(request.QueryString["groupid"], out groupId) && groupId > 0)
            {
                return "groupid=" + groupId;
            }
            groupId = 0;
            if (int.TryParse(request.QueryString["UserId"], out userId) && userId > 0)
            {
                return "UserId=" + userId;
            }
            userId = 0;
            return string.Empty;
        }
    }
}
