// Stand-in for DNN's DotNetNuke.Common.Utilities.Null: DNN's "no value" constants.
namespace DotNetNuke.Common.Utilities
{
    public static class Null
    {
        public static string NullString
        {
            get { return string.Empty; }
        }
    }
}
