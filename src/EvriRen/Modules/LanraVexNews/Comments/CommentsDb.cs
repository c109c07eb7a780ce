using System.Data;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Comments
{
    /// <summary>
    /// Article comments.
    /// </summary>
    public static class CommentsDb
    {
        /// <summary>The comment's row of LanraVexNews_Comments, null when there is none.</summary>
        public static DataRow GetCommentById(int commentID)
        {
            DataTable table = DataConnection.ExecuteTable("SELECT * FROM [LanraVexNews_Comments] WHERE [CommentID] = @CommentID", "@CommentID", commentID);
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }
    }
}
