using System;
using System.Data;

namespace EvriRen.Modules.LanraVexNews.Comments
{
    /// <summary>
    /// Article comments.
    /// </summary>
    public static class CommentsDb
    {
        /// <summary>The comment's row (with its article and author data), null when there is none.</summary>
        public static DataRow GetCommentById(int commentID)
        {
            throw new NotImplementedException("Add a comment / reply");
        }
    }
}
