using System;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>
    /// The comment form's server check and the load-more link of the article's comments.
    /// </summary>
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Load more comments: LoadCommentsSection (Page_Load) has bound one page more for this postback; the page
        /// count in hfCommentsPage follows.
        /// </summary>
        protected void LoadMoreComments_Click(object sender, EventArgs e)
        {
            // The count goes up only after Page_Load has already bound the extra page. A posted
            // value that is not a plain integer makes int.Parse throw a FormatException.
            hfCommentsPage.Value = (int.Parse(hfCommentsPage.Value) + 1).ToString();
        }

        /// <summary>A comment, and from an anonymous commenter a name and a valid e-mail; shows the errors of the form.</summary>
        private bool IsCommentFormValid()
        {
            bool anonymous = UserId == -1;
            string email = tbAddCommentEmail.Text.Trim();
            // The single & evaluates every check, so every error label is shown or hidden even
            // after the first failure. With && the later labels would keep their old state.
            return !ShowCommentError(lblAddCommentError, tbAddComment.Text.Trim().Length == 0)
                & !ShowCommentError(lblAddCommentNameError, anonymous && tbAddCommentName.Text.Trim().Length == 0)
                & !ShowCommentError(lblAddCommentEmailError, anonymous && email.Length == 0)
                & !ShowCommentError(lblAddCommentEmailValid, anonymous && email.Length > 0 && !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"));
        }

        private static bool ShowCommentError(Label error, bool show)
        {
            // Removing the inline display style lets the label show with its default display.
            if (show)
            {
                error.Style.Remove("display");
            }
            else if (error.Style["display"] == null)
            {
                error.Style["display"] = "none";
            }
            return show;
        }
    }
}
