/*
 * Serves a module document as a file download. ProcessRequest parses the four ids and builds the
 * module's settings and the user's permissions. It then loads the article, then the document, and
 * maps the file under the portal's home directory. Only after the download check passes does it
 * count the download and stream the file. Every step that fails ends the request with a status
 * code and no body.
 */
using System;
using System.IO;
using System.Web;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Documents
{
    /// <summary>
    /// DocumentDownload.ashx?op=download&amp;PortalId=..&amp;ModuleID=..&amp;ArticleID=..&amp;DocumentID=..: sends the file of a
    /// document of a visible article and counts the download when the user may download it (the article's own
    /// permissions when it has them, else the module's); answers 403 otherwise, 404 for an unknown document.
    /// </summary>
    public class DocumentDownloadHandler : IHttpHandler
    {
        public bool IsReusable
        {
            // The handler keeps no fields, so ASP.NET may reuse one instance for every request.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            int portalId, moduleId, articleId, documentId;
            HttpRequest request = context.Request;
            // An id that is missing or not an integer ends as 404 before any settings or data are
            // read.
            if (!int.TryParse(request.QueryString["PortalId"], out portalId) || !int.TryParse(request.QueryString["ModuleID"], out moduleId)
                || !int.TryParse(request.QueryString["ArticleID"], out articleId) || !int.TryParse(request.QueryString["DocumentID"], out documentId))
            {
                context.Response.StatusCode = 404;
                return;
            }
            PortalSettings portalSettings = PortalSettings.Current;
            UserInfo user = UserController.GetCurrentUserInfo();
            SettingsController settingsController = new SettingsController();
            SettingsController.NewsSettings settings = settingsController.GetModuleSettings(settingsController.GetPortalSettings(portalId), moduleId);
            PermissionsController.Permissions permissions = new PermissionsController().GetPermissions(portalSettings, user, settings);
            Article article = new NewsDataController(portalSettings, user, false).GetArticle(portalId, settings, permissions, articleId, null);
            // The document is looked up only for an article that loaded; Find(d => true) takes the
            // first row returned, or null when there is none.
            ArticleDocumentShortData document = article == null ? null : DocumentDataDB.GetArticleDocumentsShortData(articleId, documentId, null, user.UserID).Find(d => true);
            string file = document == null ? null : Path.Combine(new PortalController().GetPortal(portalId).HomeDirectoryMapPath, DocumentDataDB.DocumentsFolder, document.FileName);
            // A document whose file is gone from disk answers 404, the same as an unknown
            // document.
            if (file == null || !File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            bool isAdmin = user.IsSuperUser || user.IsInRole(portalSettings.AdministratorRoleName);
            // An article with its own permissions is checked against those alone; otherwise the
            // module's DocumentDownload permission decides.
            if (article.HasPermissions ? !PermissionsDB.HasDocumentDownloadPermissionsByArtilcePermissions(portalId, articleId, user.UserID, isAdmin) : !permissions.DocumentDownload)
            {
                context.Response.StatusCode = 403;
                return;
            }
            // The count rises only once every check has passed, and before the file is sent.
            DocumentDataDB.AddDownload(documentId);
            context.Response.ContentType = MimeMapping.GetMimeMapping(file);
            context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(file) + "\"");
            context.Response.TransmitFile(file);
        }
    }
}
