// Stand-in for DNN's DotNetNuke.Entities.Content.ContentItem: the content item behind a module; for a module its Content is the module's title as saved.
namespace DotNetNuke.Entities.Content
{
    public class ContentItem
    {
        public string Content { get; set; }
    }
}
