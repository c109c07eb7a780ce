// Stand-in for DNN's DotNetNuke.Entities.Host.Host: the host setting of the file extensions users may upload
// ("FileExtensions"), here a fixed list of DNN's usual documents, images, archives and media.
using DotNetNuke.Services.FileSystem;

namespace DotNetNuke.Entities.Host
{
    public class Host
    {
        public static FileExtensionWhitelist AllowedExtensionWhitelist
        {
            // This stub returns a fixed list, unlike DNN, which reads the host's FileExtensions
            // setting.
            get { return new FileExtensionWhitelist("jpg,jpeg,jpe,gif,bmp,png,ico,doc,docx,xls,xlsx,ppt,pptx,pdf,txt,zip,rar,avi,mpg,mpeg,mp3,wmv,mov,wav,mp4,webm,ogv"); }
        }
    }
}
