// Stand-in for DNN's DotNetNuke.Services.Social.Notifications.Notification: a message to the users' notification area.
namespace DotNetNuke.Services.Social.Notifications
{
    public class Notification
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public string Context { get; set; }

        public int SenderUserID { get; set; }
    }
}
