// Stand-in for DNN's DotNetNuke.Services.Journal.ItemData: the link a journal item points at.
namespace DotNetNuke.Services.Journal
{
    public class ItemData
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }
    }
}
