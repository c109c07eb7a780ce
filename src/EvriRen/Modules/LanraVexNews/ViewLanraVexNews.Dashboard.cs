/*
 * Builds two parts of the news view: the social section of a page template and the user control
 * bar of management links. HandleSocialTokenizing looks in the template for a [TSocial]…[/TSocial]
 * block and builds its replacement from the optional [preSocial] text, one rendered list entry per
 * article, and the optional [postSocial] text. It then swaps that replacement into the html
 * string. ConfigureUserDashBoard works from the view mode, the module settings and the user's
 * permissions to decide which links are visible and where they point. Both methods reuse the class
 * fields ContentStartIndex and ContentEndIndex as scratch positions, so their values after a call
 * are not meaningful.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.FrameworkHelpers;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.LinkManager;

#endregion

namespace EvriRen.Modules.LanraVexNews
{
    using Constants = EvriRen.Constants.Constants;
	public partial class ViewLanraVexNews : NewsBase
	{
		#region Private methods

		#region "SocialTokenizing"
		/// <summary>
		/// The template is only searched; the html is what gets edited. The replacement takes
		/// effect only when the exact [TSocial]…[/TSocial] text from the template also appears in
		/// html.
		/// </summary>
		private string HandleSocialTokenizing(string template, List<Article> data, string html)
		{
			ContentStartIndex = template.IndexOf("[TSocial]");
			// A closing tag must come after the opening tag. Otherwise the else branch removes
			// only the bare "[TSocial]" token, and any "[/TSocial]" is left in the output.
			if (ContentStartIndex != -1 && template.IndexOf("[/TSocial]", ContentStartIndex) > ContentStartIndex)
			{
				SetInitOnePage(true);

				var socialTemplate = new StringBuilder();
				// Both [preSocial] and [postSocial] are searched across the whole template, not
				// only inside the TSocial block. A missing tag, or a missing closing tag, just
				// adds nothing.
				ContentStartIndex = template.IndexOf("[preSocial]");
				if (ContentStartIndex != -1)
				{
					ContentEndIndex = template.IndexOf("[/preSocial]", ContentStartIndex);
					if (ContentEndIndex != -1)
					{
						// The content starts after the opening tag. Example: the tag at index 10
						// (length 11) and its closing tag at 30 give Substring(21, 9), which is
						// the characters from 21 to 29.
						socialTemplate.Append(template.Substring(ContentStartIndex + "[preSocial]".Length, ContentEndIndex - ContentStartIndex - "[preSocial]".Length));
					}
				}

				// One ArticleList is built per call and reused for every article. Its theme
				// template is read from disk at Templates/<TemplatesFolder>/<ArticleListTheme>
				// under the control path.
				var articleList = new ArticleList(Request, PortalSettings, UserInfo, GetPortalSettings(), GetModuleSettings(), GetPermissions(), new UrlMeta(TabId, ModuleId), new RequestControlMeta(GetControlType(), TabId, ModuleId, ((SettingsController.NewsSettings)GetModuleSettings()).ShowAllCategories), ((SettingsController.NewsSettings)GetModuleSettings()).TokenAnalizerOptions(), GetListFilter(), _ControlPath, GetPageSize(), GetCurrentLocale(), GetSocialQueryString(), ControlResxFile, EventRegistrationResxFile, MainControlResxFile, CommentsResxFile, true, FileHelper.ReadFile(Server.MapPath(_ControlPath + "Templates/" + ((SettingsController.NewsSettings)GetModuleSettings()).TemplatesFolder + "/" + ((SettingsController.NewsSettings)GetModuleSettings()).ArticleListTheme)));

				// i passes each article's zero-based position in data to the renderer. An empty
				// list adds nothing between the pre and post text.
				var i = 0;
				foreach (var article in data)
				{
					socialTemplate.Append(articleList.GetHTMLDisplayListBySettings(article, i, UserInfo, DefaultPage.Title, PortalSettings, false));
					i++;
				}

				ContentStartIndex = template.IndexOf("[postSocial]");
				if (ContentStartIndex != -1)
				{
					ContentEndIndex = template.IndexOf("[/postSocial]", ContentStartIndex);
					if (ContentEndIndex != -1)
					{
						socialTemplate.Append(template.Substring(ContentStartIndex + "[postSocial]".Length, ContentEndIndex - ContentStartIndex - "[postSocial]".Length));
					}
				}
				// The opening index is found again because the pre/post searches overwrote
				// ContentStartIndex. Example: [TSocial] at 5 and [/TSocial] at 40 give length 40 +
				// 10 - 5 = 45, so the slice ends right after the closing tag.
				ContentStartIndex = template.IndexOf("[TSocial]");
				html = html.Replace(template.Substring(ContentStartIndex, template.IndexOf("[/TSocial]", ContentStartIndex) + "[/TSocial]".Length - ContentStartIndex), socialTemplate.ToString());
			}
			else
			{
				html = html.Replace("[TSocial]", string.Empty);
			}
			return html;
		}
		#endregion

		/// <summary>
		/// Each link is first hidden and then shown according to the user's role. Admins and
		/// editors get a full set and leave early; other users are checked for add, event, approval
		/// and profile rights in turn.
		/// </summary>
		private void ConfigureUserDashBoard(NewsViewMode viewMode)
		{
			// ArticleDetail is governed by ControlBarInArticleDetails and every other view mode by
			// ControlBarInArticleList. When the relevant setting is off, the panel is hidden and
			// nothing else is configured.
			if (viewMode == NewsViewMode.ArticleDetail)
			{
				if (!((SettingsController.NewsSettings)GetModuleSettings()).ControlBarInArticleDetails)
				{
					pnlUserDashBoard.Visible = false;
					return;
				}
			}
			else if (!((SettingsController.NewsSettings)GetModuleSettings()).ControlBarInArticleList)
			{
				pnlUserDashBoard.Visible = false;
				return;
			}
            // Resets the panel and five links to hidden so that the branches below only turn on
            // what applies. The module settings, dashboard, events, about-me links and theme
            // selection are not reset here.
            pnlUserDashBoard.Visible = false;
            lbAddArticles.Visible = false;
            lbArticleEditor.Visible = false;
            lbApproveComments.Visible = false;
            lbCategoryEdit.Visible = false;
            lbApproveRoles.Visible = false;
            // The elevated flag passed in is true for a superuser, a member of the portal's
            // administrator role, or when IsEditable holds. It is the same test as in the next if.
            var dashBoardPermissions = PermissionsController.GetCanAddEditArticles(PortalId, GetModuleSettings().PermissionsPMSource, ModuleId, UserId, UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || IsEditable, GetPermissions().AddArticleToAll, ((SettingsController.NewsSettings)GetModuleSettings()).UserCanEditOnlyTheirArticles);
            // The elevated branch shows the add, editor, settings, dashboard and theme controls.
            // Its early return skips the approval, other-profile and about-me logic below.
            if (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || IsEditable)
			{
                this.pnlUserDashBoard.Visible = true;
                this.lbAddArticles.Visible = true;
				this.lbAddArticles.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=add", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
                this.lbArticleEditor.Visible = true;
                this.lbArticleEditor.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=editarticles", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
				this.lbModuleSettings.Visible = true;
				this.lbModuleSettings.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=moduleconfiguration", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });

				this.lbDashboard.Visible = true;
				this.lbDashboard.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=AdminDashboard", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });

				this.divThemeSelection.Visible = true;
				this.themeSelectionWrapper.Visible = true;

				// The events-registration link appears only when the permission result reports an
				// event that has registration. This same check repeats in the other branches.
				if (dashBoardPermissions.ExistsEventWithRegistration)
				{
					this.lbEventsManager.Visible = true;
					this.lbEventsManager.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=eventregistrations", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
				}

				// The resource file is resolved from the control's .ascx resource name, with the
				// module's custom resx folder taken into account.
				var resxResourceFile = LocalizationHelper.GetResxFile(base.LocalResourceFile + ".ascx", ((SettingsController.NewsSettings)GetModuleSettings()).CustomResxFolder);
				// Keys are added with Add, so a repeated key would throw ArgumentException. Each
				// key here is distinct.
				var lsJavaScriptTexts = new Dictionary<string, string>();
				//Articles
				lsJavaScriptTexts.Add("jsAddArticle", Localization.GetString("jsAddArticle", resxResourceFile));
				lsJavaScriptTexts.Add("jsEditArticle", Localization.GetString("jsEditArticle", resxResourceFile));
				lsJavaScriptTexts.Add("jsDeleteDirectCheckBox", Localization.GetString("jsDeleteDirectCheckBox", resxResourceFile));
				lsJavaScriptTexts.Add("jsDeleteLinkBack", Localization.GetString("jsDeleteLinkBack", resxResourceFile));
				lsJavaScriptTexts.Add("jsDeleteLinkBackQuit", Localization.GetString("jsDeleteLinkBackQuit", resxResourceFile));
				lsJavaScriptTexts.Add("jsApproveArticle", Localization.GetString("jsApproveArticle", resxResourceFile));
				lsJavaScriptTexts.Add("jsTitleLink", Localization.GetString("jsTitleLink", resxResourceFile));
				lsJavaScriptTexts.Add("jsMessageSubmitterTitle", Localization.GetString("jsMessageSubmitterTitle", resxResourceFile));
				lsJavaScriptTexts.Add("jsMessageHTMLLinkTitle", Localization.GetString("jsMessageHTMLLinkTitle", resxResourceFile));
				lsJavaScriptTexts.Add("jsTitle", Localization.GetString("jsTitle", resxResourceFile));
				//Events
				lsJavaScriptTexts.Add("jsAddEvent", Localization.GetString("jsAddEvent", resxResourceFile));
				lsJavaScriptTexts.Add("jsEditEvent", Localization.GetString("jsEditEvent", resxResourceFile));
				lsJavaScriptTexts.Add("jsCopyEvent", Localization.GetString("jsCopyEvent", resxResourceFile));
				lsJavaScriptTexts.Add("jsDeleteEvent", Localization.GetString("jsDeleteEvent", resxResourceFile));
				//Categories
				lsJavaScriptTexts.Add("jsAddCategory", Localization.GetString("jsAddCategory", resxResourceFile));
				lsJavaScriptTexts.Add("jsEditCategory", Localization.GetString("jsEditCategory", resxResourceFile));
				lsJavaScriptTexts.Add("jsDeleteCategory", Localization.GetString("jsDeleteCategory", resxResourceFile));
				//Telerik components
				lsJavaScriptTexts.Add("jsTelerikButtonCancel", Localization.GetString("jsTelerikButtonCancel", resxResourceFile));
				lsJavaScriptTexts.Add("jsTelerikButtonUpdate", Localization.GetString("jsTelerikButtonUpdate", resxResourceFile));
				lsJavaScriptTexts.Add("jsTelerikButtonInsert", Localization.GetString("jsTelerikButtonInsert", resxResourceFile));
				//Translator CultureDropDownList
				lsJavaScriptTexts.Add("jsTranslatorOriginalLanguage", Localization.GetString("jsTranslatorOriginalLanguage", resxResourceFile));

				// The dictionary is serialized as a JSON object into a global script variable
				// named _enwsnews. Using += keeps any script already placed in the literal.
				this.ltJavaScript.Text += "<script type=\"text/javascript\">var _enwsnews = " + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(lsJavaScriptTexts) + "</script>";
                return;
            }

			// For non-elevated users, either AddArticleToAll or HasEditCategories shows the same
			// add and editor links. The events link depends only on ExistsEventWithRegistration.
			if (GetPermissions().AddArticleToAll)
			{
                this.pnlUserDashBoard.Visible = true;
                this.lbAddArticles.Visible = true;
				this.lbAddArticles.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=add", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
                this.lbArticleEditor.Visible = true;
                this.lbArticleEditor.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=editarticles", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
                if (dashBoardPermissions.ExistsEventWithRegistration)
				{
					this.lbEventsManager.Visible = true;
					this.lbEventsManager.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=eventregistrations", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
				}
			}
			else
			{
				if (dashBoardPermissions.HasEditCategories)
				{
                    this.pnlUserDashBoard.Visible = true;
                    this.lbAddArticles.Visible = true;
					this.lbAddArticles.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=add", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
                    this.lbArticleEditor.Visible = true;
                    this.lbArticleEditor.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=editarticles", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
                }
				if (dashBoardPermissions.ExistsEventWithRegistration)
				{
					this.lbEventsManager.Visible = true;
					this.lbEventsManager.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=eventregistrations", GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
				}
			}

			var isOtherUsersProfile = false;
			// In a social instance, a UserId query value that differs from the current user's id
			// hides the panel and blocks the approval links below. The comparison is textual, so
			// "007" is treated as another user than 7.
			if (GetModuleSettings().IsSocialInstance && Request.QueryString["UserId"] != null)
				if (Request.QueryString["UserId"] != this.UserId.ToString())
				{
					this.pnlUserDashBoard.Visible = false;
					isOtherUsersProfile = true;
				}

			// Any one of the three approval or category permissions makes the panel visible. Each
			// link then appears only for its own permission.
			if (!isOtherUsersProfile && (GetPermissions().ApproveArticles || GetPermissions().ApproveComments || GetPermissions().AddEditCategories))
			{
				this.pnlUserDashBoard.Visible = true;

				if (GetPermissions().ApproveArticles)
				{
					this.lbApproveRoles.Visible = true;
					// The approval link opens the editor view with "mode=5" added to the social
					// query string.
					this.lbApproveRoles.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=editarticles", GetPortalSettings().UseAdminNoSkinUrl, new List<string>(new string[2] { "mode=5", GetSocialQueryString() }));
				}
				if (GetPermissions().ApproveComments)
				{
					this.lbApproveComments.Visible = true;
					this.lbApproveComments.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=" + Constants.EDIT_COMMENTS_VIEW, GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
				}
				if (GetPermissions().AddEditCategories)
				{
					this.lbCategoryEdit.Visible = true;
					this.lbCategoryEdit.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=" + Constants.EDIT_CATEGORIES_VIEW, GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
				}
			}

			// The about-me link is shown to any user whose UserId is not -1 when authors may edit
			// their own profile. It does not make the panel visible itself, so while
			// pnlUserDashBoard is hidden the link is hidden with it.
			if (((SettingsController.NewsSettings)GetModuleSettings()).AuthorsCanEditTheirOwnProfile && UserId != -1)
			{
				this.lbAboutMe.Visible = true;
				this.lbAboutMe.NavigateUrl = LinkManager.UrlResolve.GetUrl(this.TabId, this.ModuleId, "view=" + Constants.USER_UPDATE_VIEW, GetPortalSettings().UseAdminNoSkinUrl, new List<string> { GetSocialQueryString() });
			}
		}
		#endregion
	}
}
