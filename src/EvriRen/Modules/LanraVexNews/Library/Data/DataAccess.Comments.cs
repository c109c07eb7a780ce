using System;
using System.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Data
{
    /// <summary>
    /// Comments on articles (LanraVexNews_Comments). The lists hold an article's approved comments, newest first unless
    /// the sorting order is 1 (oldest first); count is the number of comments (threaded: top-level comments) to
    /// return, 0 for all.
    /// </summary>
    public static partial class DataAccess
    {
        private const string CommentsSelect = "SELECT [CommentID], [ArticleID], [PortalID], [UserID], [AnonymName], [Email], [Email] AS [CommentersEmail], [Comment], [DateAdded], [GoodVotes], [BadVotes], [Approved], [IsDeleted], [ParentId], [ReplayLevel], CASE WHEN [ParentId] IS NULL THEN 1 ELSE 0 END AS [IsParent] FROM [LanraVexNews_Comments] ";
        private const string ArticleCommentsWhere = "WHERE [ArticleID] = @ArticleID AND [Approved] = 1 AND (@AllPortals = 1 OR [PortalID] = @PortalID)";

        /// <summary>Stores a comment, a reply when parentId is a comment's id; returns its id.</summary>
        public static int AddNewComment(int articleId, int userId, string anonymName, string comment, DateTime dateAdded, int goodVotes, int badVotes, bool approved, string email, int parentId, string remoteAddress, int portalId)
        {
            return Convert.ToInt32(DataConnection.ExecuteScalar(
                "INSERT INTO [LanraVexNews_Comments] ([ArticleID], [PortalID], [UserID], [AnonymName], [Email], [Comment], [DateAdded], [GoodVotes], [BadVotes], [Approved], [ParentId], [ReplayLevel], [RemoteAddress]) " +
                "VALUES (@ArticleID, @PortalID, @UserID, @AnonymName, @Email, @Comment, @DateAdded, @GoodVotes, @BadVotes, @Approved, (SELECT [CommentID] FROM [LanraVexNews_Comments] WHERE [CommentID] = @ParentId), " +
                "COALESCE((SELECT [ReplayLevel] + 1 FROM [LanraVexNews_Comments] WHERE [CommentID] = @ParentId), 0), @RemoteAddress); SELECT last_insert_rowid();",
                "@ArticleID", articleId, "@PortalID", portalId, "@UserID", userId, "@AnonymName", anonymName, "@Email", email, "@Comment", comment, "@DateAdded", dateAdded,
                "@GoodVotes", goodVotes, "@BadVotes", badVotes, "@Approved", approved, "@ParentId", parentId, "@RemoteAddress", remoteAddress));
        }

        /// <summary>The number of the article's approved comments.</summary>
        public static int GetnumberOfCommentsByArticle(int articleId)
        {
            return GetNumberOfCommentsByArticle(-1, articleId, true);
        }

        /// <summary>The comments as one list (table 0).</summary>
        public static DataSet GetComments(int portalId, int articleId, bool allPortals, int sortingOrder, int count)
        {
            DataSet comments = new DataSet();
            comments.Tables.Add(SelectComments(portalId, articleId, allPortals, sortingOrder, " LIMIT @Count", count > 0 ? count : -1));
            return comments;
        }

        /// <summary>The comments threaded (table 0): each top-level comment followed by its replies, depth first.</summary>
        public static DataSet GetCommentsbyArticleID(int portalId, int articleId, bool allPortals, int sortingOrder, int count)
        {
            DataTable all = SelectComments(portalId, articleId, allPortals, sortingOrder, string.Empty, 0);
            DataTable thread = all.Clone();
            AddReplies(all, thread, DBNull.Value, count > 0 ? count : -1);
            DataSet comments = new DataSet();
            comments.Tables.Add(thread);
            return comments;
        }

        public static int GetNumberOfCommentsByArticle(int portalId, int articleId, bool allPortals)
        {
            return Convert.ToInt32(DataConnection.ExecuteScalar("SELECT COUNT(*) FROM [LanraVexNews_Comments] " + ArticleCommentsWhere,
                "@ArticleID", articleId, "@AllPortals", allPortals, "@PortalID", portalId));
        }

        public static int GetNumberOfParentCommentsByArticle(int portalId, int articleId, bool allPortals)
        {
            return Convert.ToInt32(DataConnection.ExecuteScalar("SELECT COUNT(*) FROM [LanraVexNews_Comments] " + ArticleCommentsWhere + " AND [ParentId] IS NULL",
                "@ArticleID", articleId, "@AllPortals", allPortals, "@PortalID", portalId));
        }

        /// <summary>The name the comment was written under.</summary>
        public static string SelectCommentAuthor(int commentId)
        {
            return Convert.ToString(DataConnection.ExecuteScalar("SELECT [AnonymName] FROM [LanraVexNews_Comments] WHERE [CommentID] = @CommentID", "@CommentID", commentId));
        }

        /// <summary>Deletes a comment; one that has replies stays as a deleted comment (IsDeleted).</summary>
        public static void DeleteComment(int commentId)
        {
            DataConnection.ExecuteNonQuery(
                "UPDATE [LanraVexNews_Comments] SET [IsDeleted] = 1 WHERE [CommentID] = @CommentID; " +
                "DELETE FROM [LanraVexNews_Comments] WHERE [CommentID] = @CommentID AND NOT EXISTS (SELECT 1 FROM [LanraVexNews_Comments] WHERE [ParentId] = @CommentID)",
                "@CommentID", commentId);
        }

        public static void UpdateComment(int commentId, string comment)
        {
            DataConnection.ExecuteNonQuery("UPDATE [LanraVexNews_Comments] SET [Comment] = @Comment WHERE [CommentID] = @CommentID", "@CommentID", commentId, "@Comment", comment);
        }

        /// <summary>Adds a good (or bad) vote to a comment; returns the comment's new number of such votes.</summary>
        public static int AddCommentVote(int commentId, bool goodVote)
        {
            string column = goodVote ? "[GoodVotes]" : "[BadVotes]";
            return Convert.ToInt32(DataConnection.ExecuteScalar(
                "UPDATE [LanraVexNews_Comments] SET " + column + " = " + column + " + 1 WHERE [CommentID] = @CommentID; SELECT " + column + " FROM [LanraVexNews_Comments] WHERE [CommentID] = @CommentID",
                "@CommentID", commentId));
        }

        private static DataTable SelectComments(int portalId, int articleId, bool allPortals, int sortingOrder, string limit, int count)
        {
            string direction = sortingOrder == 1 ? " ASC" : " DESC";
            return DataConnection.ExecuteTable(CommentsSelect + ArticleCommentsWhere + " ORDER BY [DateAdded]" + direction + ", [CommentID]" + direction + limit,
                "@ArticleID", articleId, "@AllPortals", allPortals, "@PortalID", portalId, "@Count", count);
        }

        // Copies the replies to parentId (the first count of them; -1: all), each followed by its own replies.
        private static void AddReplies(DataTable all, DataTable thread, object parentId, int count)
        {
            foreach (DataRow row in all.Rows)
            {
                if (Equals(row["ParentId"], parentId))
                {
                    if (count-- == 0)
                    {
                        return;
                    }
                    thread.ImportRow(row);
                    AddReplies(all, thread, row["CommentID"], -1);
                }
            }
        }
    }
}
