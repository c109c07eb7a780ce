/*
 * Lists the notification kinds: a new comment, an approved comment and a contact-the-author
 * message.
 */
namespace EvriRen.Modules.LanraVexNews.Notifications
{
    public enum NotificationType
    {
        NewComment,
        CommentApproved,
        ContactAuthor
    }
}
