/*
 * Renders an article's attached documents as HTML through a text template. BuildDocumentListHtml
 * loads the documents, grants download rights to superusers and administrators, sorts them by the
 * display-order string, and can drop documents the user may not download. It then splits the
 * template into header, repeater and footer parts. Field names found in the repeater are appended
 * to the list from GetTemplateTokens, and each document gets its own filled copy of the repeater.
 * Only the rendering stage is inside the try, so loading, sorting and permission errors reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DotNetNuke.Services.Localization;
using EvriRen.Constants;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.StringHelpers;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : NewsBase
    {
        #region Secondary Functions

        private string BuildDocumentListHtml(int articleId, int? documentId, string templateFolder, string template, bool useRolePermissionsForDownload, bool isMessage, string displayOrder)
        {
            // This empty list is replaced in both branches below; it only gives the variable a
            // starting value.
            var documents = new List<ArticleDocumentShortData>();

            // A UserId of -1 is taken as not logged in, so documents come from the current article
            // object in memory instead of a per-user database query.
            if (UserId == -1)
            {
                //unlogged user - don't check permissions in DB
                documents = GetCurrentArticle().DocumentList(UserInfo);
            }
            else
            {
                //have to check permissions in DB
                documents = DocumentDataDB.GetArticleDocumentsShortData(articleId, documentId, GetCurrentLocale(), UserId);
            }

            // With no documents, nothing is rendered, not even the template header or footer.
            if (!documents.Any())
                return string.Empty;

            // Setting CanDownload on every document for superusers and administrators means both
            // the filter below and the per-item check treat each role-permissioned document as
            // downloadable.
            if (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName))
            {
                foreach (var document in documents)
                {
                    document.CanDownload = true;
                }
            }

            // Each sort key is tested with Contains, so several can apply in turn. OrderBy is
            // stable, so a string holding both the date and title keys ends sorted by title, with
            // date order kept among equal titles.
            if (displayOrder.Contains(Constants.Constants.SortByPrefix))
            {
                if (displayOrder.Contains(Constants.Constants.SortByOrder) && displayOrder.Contains(Constants.Constants.SortDesc))
                {
                    // Reversal works on the order the list was loaded in, so "order descending"
                    // depends on the source already returning documents in ascending display
                    // order.
                    documents.Reverse();
                }
                if (displayOrder.Contains(Constants.Constants.SortByDateUploaded))
                {
                    if (displayOrder.Contains(Constants.Constants.SortDesc))
                        documents = documents.OrderByDescending(o => o.DateUploaded).ToList();
                    else
                        documents = documents.OrderBy(o => o.DateUploaded).ToList();
                }
                if (displayOrder.Contains(Constants.Constants.SortByTitle))
                {
                    if (displayOrder.Contains(Constants.Constants.SortDesc))
                        documents = documents.OrderByDescending(o => o.Title).ToList();
                    else
                        documents = documents.OrderBy(o => o.Title).ToList();
                }
            }

            // Computed once for all documents. Because of the short-circuit, the database is
            // queried only when role permissions are used for downloads.
            bool hasUserArticleDownloadPermissions = useRolePermissionsForDownload && PermissionsDB.HasDocumentDownloadPermissionsByArtilcePermissions(PortalId, articleId,UserId, UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName));

            // When documents without permission are hidden, a document stays only if it passes the
            // same test used for canDownload further down. With role permissions it needs
            // CanDownload. Without them it needs article-level permission or the module's
            // DocumentDownload permission, depending on useRolePermissionsForDownload.
            if (!GetModuleSettings().ShowDocumentsWithoutPermissions)
            { 
                //remove without permissions

                for (int i = 0; i < documents.Count; i++)
                {
                    if (documents[i].HasRolePermissions)
                    {
                        //Can permissions

                        if (!documents[i].CanDownload)
                        {
                            //remove from list
                            documents.RemoveAt(i);
                            // Stepping back keeps the loop from skipping an element: removing
                            // index 2 of 5 shifts the old index 3 into slot 2, which must be
                            // checked next.
                            i--;
                        }
                    }
                    else
                    {
                        if (useRolePermissionsForDownload)
                        {
                            if (!hasUserArticleDownloadPermissions)
                            {
                                //remove from list
                                documents.RemoveAt(i);
                                i--;
                            }
                        }
                        else
                        {
                            //article setting download

                            if (!GetPermissions().DocumentDownload)
                            {
                                //remove from list
                                documents.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }

                // If filtering removed every document, the result is empty, just as when none were
                // loaded.
                if (!documents.Any())
                    return string.Empty;
            }

            try
            {
                var body = string.Empty;

                // Message rendering always uses the built-in message template and ignores
                // templateFolder and template.
                if (isMessage)
                {
                    body = Constants.Constants.MessageTemplateBody;
                }
                else
                {
                    // The folder and file name are joined by plain concatenation, so any path
                    // separator must already be part of one of them. A file that reads as empty
                    // falls back to the default template.
                    body = FileHelper.ReadFile(Server.MapPath(templateFolder + template));

                    if (string.IsNullOrEmpty(body))
                    {
                        body = Constants.Constants.DefaultDocumentsPluginTemplateText;
                    }
                }

                var header = string.Empty;
                var repeater = string.Empty;
                var footer = string.Empty;

                string lineTemp;
                // Static localizations are replaced before the split, so they apply to the header,
                // repeater and footer alike.
                StringHelpers.StringHelpers.TemplateReplaceStaticLocalizations(ref body, ControlResxFile);

                lineTemp = "";
                if (body.Contains(Constants.Constants.HeaderStartPart) && body.Contains(Constants.Constants.HeaderEndPart))
                {
                    // The header is the text between the end of the first start marker and the
                    // first end marker. If the end marker comes first, the length is negative,
                    // Substring throws, and the catch returns an empty string.
                    lineTemp = body.Substring(body.IndexOf(Constants.Constants.HeaderStartPart) + Constants.Constants.HeaderStartPart.Length, body.IndexOf(Constants.Constants.HeaderEndPart) - (body.IndexOf(Constants.Constants.HeaderStartPart) + Constants.Constants.HeaderStartPart.Length));
                    header = lineTemp;
                }

                // A template without footer markers leaves the footer empty, which still appends a
                // blank line at the end.
                lineTemp = "";
                if (body.Contains(Constants.Constants.FooterStartPart) && body.Contains(Constants.Constants.FooterEndPart))
                {
                    lineTemp = body.Substring(body.IndexOf(Constants.Constants.FooterStartPart) + Constants.Constants.FooterStartPart.Length, body.IndexOf(Constants.Constants.FooterEndPart) - (body.IndexOf(Constants.Constants.FooterStartPart) + Constants.Constants.FooterStartPart.Length));
                    footer = lineTemp;
                }

                lineTemp = "";
                // Without repeat markers the repeater stays empty, and each document adds only an
                // empty line.
                if (body.Contains(Constants.Constants.RepeatStartPart) && body.Contains(Constants.Constants.RepeatEndPart))
                {
                    lineTemp = body.Substring(body.IndexOf(Constants.Constants.RepeatStartPart) + Constants.Constants.RepeatStartPart.Length, body.IndexOf(Constants.Constants.RepeatEndPart) - (body.IndexOf(Constants.Constants.RepeatStartPart) + Constants.Constants.RepeatStartPart.Length));
                    repeater = lineTemp;
                }

                StringBuilder bodyHolder = new StringBuilder();
                bodyHolder.AppendLine(header);

                //***For Loop with Repeater***//

                string body_rep;
                int start;
                int end;


                body_rep = repeater;
                // This scan works on a copy so the repeater itself stays intact for the
                // per-document pass. It gathers field names into the shared token list.
                start = body_rep.IndexOf(Constants.Constants.FieldStartPart);

                while (start != -1)
                {
                    // The search for the closing marker starts after the start marker and item
                    // prefix, so the field name is the text between them.
                    end = body_rep.IndexOf(Constants.Constants.FieldEndPart, start + (Constants.Constants.FieldStartPart.Length + Constants.Constants.TemplateItemToken.Length));
                    if (end == -1)
                    {
                        // An unterminated field ends the scan; any fields after it are not
                        // collected.
                        break;
                    }

                    GetTemplateTokens().Add(body_rep.Substring(start + (Constants.Constants.FieldStartPart.Length + Constants.Constants.TemplateItemToken.Length), end - (start + Constants.Constants.FieldStartPart.Length + Constants.Constants.TemplateItemToken.Length)));

                    // Only the text from the start marker up to the closing marker is cut out, and
                    // the closing marker stays. The next search from the same position therefore
                    // finds the next field, not this one.
                    body_rep = body_rep.Remove(start, end - start);
                    start = body_rep.IndexOf(Constants.Constants.FieldStartPart, start);
                }

                // Linked fields are scanned the same way. Their names get LinkedFieldPrefix so
                // they stay apart from plain fields in the shared list.
                start = body_rep.IndexOf(Constants.Constants.LinkedFieldStartPart);

                while (start != -1)
                {
                    end = body_rep.IndexOf(Constants.Constants.FieldEndPart, start + (Constants.Constants.LinkedFieldStartPart.Length + Constants.Constants.TemplateLinkedItemToken.Length));
                    if (end == -1)
                    {
                        break;
                    }

                    GetTemplateTokens().Add(Constants.Constants.LinkedFieldPrefix + body_rep.Substring(start + (Constants.Constants.LinkedFieldStartPart.Length + Constants.Constants.TemplateLinkedItemToken.Length), end - (start + Constants.Constants.LinkedFieldStartPart.Length + Constants.Constants.TemplateLinkedItemToken.Length)));

                    body_rep = body_rep.Remove(start, end - start);
                    start = body_rep.IndexOf(Constants.Constants.LinkedFieldStartPart, start);
                }

                foreach (var item in documents)
                {
                    // Each document starts from a fresh copy of the repeater, so replacements made
                    // for one document never carry into the next.
                    body_rep = repeater;
                    // element permissions section

                    bool canDownload = false;
                    // This repeats the filter's permission rule. When hidden documents are
                    // filtered out, every remaining document passes; otherwise a failing document
                    // is shown with its no-download section.
                    if (item.HasRolePermissions)
                    {
                        //Can permissions 

                        if (item.CanDownload)
                        {
                            canDownload = true;
                        }
                    }
                    else
                    {
                        if (useRolePermissionsForDownload)
                        {
                            if (hasUserArticleDownloadPermissions)
                                canDownload = true;
                        }
                        else
                        {
                            //article setting download

                            if (GetPermissions().DocumentDownload)
                                canDownload = true;
                        }
                    }               

                    if (canDownload)
                    {
                        // The two branches mirror each other by swapping which marker pair is
                        // passed to RemovePartTokens and which to RemoveOnlyTokens, so only one of
                        // the download and no-download sections survives.
                        StringHelpers.StringHelpers.RemovePartTokens(Constants.Constants.NoDocumentDownloadModel, Constants.Constants.NoDocumentDownloadEndModel, ref body_rep);

                        StringHelpers.StringHelpers.RemoveOnlyTokens(Constants.Constants.DocumentDownloadModel,
                            Constants.Constants.NoDocumentDownloadEndModel, ref body_rep);
                    }
                    else
                    {                        
                        StringHelpers.StringHelpers.RemovePartTokens(Constants.Constants.DocumentDownloadModel,
                            Constants.Constants.NoDocumentDownloadEndModel, ref body_rep);

                        StringHelpers.StringHelpers.RemoveOnlyTokens(Constants.Constants.NoDocumentDownloadModel, 
                            Constants.Constants.NoDocumentDownloadEndModel, ref body_rep);
                    }

                    // Tokens are handled by name. Replace substitutes every occurrence, and
                    // collected names that match no case are left untouched in the output.
                    foreach (var value in GetTemplateTokens())
                    {
                        switch (value)
                        {
                            case Constants.Constants.NewsDocumentTitle:
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentTitleToken, Server.HtmlEncode(item.Title)); break;
                            case Constants.Constants.NewsDocumentDescription:
                                // An empty or null description removes the whole marked
                                // description block; otherwise only its markers are removed.
                                if (string.IsNullOrEmpty(item.Description))
                                {
                                    StringHelpers.StringHelpers.RemovePartTokens(Constants.Constants.NewsDocumentDescriptionStart, Constants.Constants.NewsDocumentDescriptionEnd, ref body_rep);
                                }
                                else
                                {
                                    StringHelpers.StringHelpers.RemoveOnlyTokens(Constants.Constants.NewsDocumentDescriptionStart, Constants.Constants.NewsDocumentDescriptionEnd, ref body_rep);
                                }
                                break;
                            case Constants.Constants.NewsDocumentDescriptionBig:
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentDescriptionBigToken, Server.HtmlEncode(item.Description)); break;
                            case Constants.Constants.NewsDocumentLink:
                                // The download link is built as a query string, for example
                                // control path + GetDocLink +
                                // "&PortalId=0&ModuleID=5&ArticleID=12&DocumentID=7".
                                // ApplicationPath is added only when a current locale is set.
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentLinkToken, _ControlPath + Constants.Constants.GetDocLink + "&PortalId=" + PortalId + "&ModuleID=" + ModuleId + "&ArticleID=" + articleId + "&DocumentID=" + item.DocumentID + (string.IsNullOrEmpty(GetCurrentLocale()) ? "" : "&ApplicationPath=" + GetCurrentLocale())); break;
                            case Constants.Constants.NewsDocumentDate:
                                // The stored upload time is treated as UTC and converted using the
                                // portal settings and the daylight-saving display option. It is
                                // formatted with the default DateTime.ToString.
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentDateToken, CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(item.DateUploaded, PortalSettings, GetDisplayDaylightSavingHours()).ToString()); break;
                            case Constants.Constants.NewsDocumentDownloads:
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentDownloadsToken, item.NumberOfDownloads.ToString()); break;
                            case Constants.Constants.NewsDocumentFileName:
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentFileNameToken, Server.HtmlEncode(item.FileName.ToString())); break;
                            case Constants.Constants.NewsDocumentFileSize:
                                // The size is converted to double before being formatted into a
                                // human-readable string.
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentFileSizeToken, StringHelpers.StringHelpers.HumanReadableFileSize(Convert.ToDouble(item.FileSize))); break;
                            case Constants.Constants.NewsDocumentExtension:
                                // This token gets the extension with a leading dot; the lower-case
                                // token below gets it without the dot.
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentExtensionToken, Server.HtmlEncode("." + item.Extension)); break;
                            case Constants.Constants.NewsDocumentUploadedBy:
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentUploadedByToken, Server.HtmlEncode(item.OwnerDisplayName)); break;
                            case Constants.Constants.NewsDocumentExtensionLower:
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentExtensionLowerToken, Server.HtmlEncode(item.Extension.ToLower())); break;
                            case Constants.Constants.NewsDocumentIcon:
                                // An icon is chosen by checking on disk for an image named after
                                // the extension. If that file is missing, the unknown-type image
                                // is used.
                                if (File.Exists(Server.MapPath(_ControlPath + Constants.Constants.Images + item.Extension + Constants.Constants.ImageExtensionType32)))
                                {
                                    body_rep = body_rep.Replace(Constants.Constants.NewsDocumentIconToken, _ControlPath + Constants.Constants.Images + item.Extension + Constants.Constants.ImageExtensionType32);
                                }
                                else
                                {
                                    body_rep = body_rep.Replace(Constants.Constants.NewsDocumentIconToken, _ControlPath + Constants.Constants.UnknonwnFileTypeImage);
                                }
                                break;
                            case Constants.Constants.NewsDocumentTarget:
                                body_rep = body_rep.Replace(Constants.Constants.NewsDocumentTargetToken, item.Target.ToString()); break;

                        }
                    }

                    // Each filled repeater is appended on its own line, between the header and
                    // footer.
                    bodyHolder.AppendLine(body_rep);
                }

                //***Add the footer part and return the body ***//
                bodyHolder.AppendLine(footer);
                return bodyHolder.ToString();
            }
            catch (Exception ex)
            {
                // The log entry holds the exception message and the inner exception's text.
                // Returning an empty string lets the page render without the document list.
                EvriRen.Modules.LanraVexNews.Library.Data.DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "BuildDocumentListHtml", UserId, ModuleId, PortalSettings);
                return string.Empty;
            }
        }

    
        #endregion
    }
}
