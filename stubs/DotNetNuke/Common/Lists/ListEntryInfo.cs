// Stand-in for DNN's DotNetNuke.Common.Lists.ListEntryInfo: one entry of a DNN list (country, region, ...).
namespace DotNetNuke.Common.Lists
{
    public class ListEntryInfo
    {
        public string Text { get; set; }
    }
}
