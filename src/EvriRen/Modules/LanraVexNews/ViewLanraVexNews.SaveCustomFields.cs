/*
 * Saves a registrant's custom-field answers for one event registration and adds a
 * comment-moderation permission check. SaveCustomFieldValues walks the field definition rows in
 * customFieldsData. For each row it finds the matching control in phCustomFields by an ID made of
 * the template group ID, "_CfId", the field ID and a suffix for that control type, then reads the
 * posted value. Each field type writes through its own CustomFieldsDB call. File uploads also read
 * hfUploadFieldState, save or delete files under the portal home directory for the current article
 * and registration, and update page controls.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using DotNetNuke;
using DotNetNuke.Entities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework;

using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.CustomFields;
using System.Globalization;
using System.IO;
using System.Web.Configuration;
using DotNetNuke.Common.Lists;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Common;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using DotNetNuke.Services.Journal;
using System.Web.Script.Serialization;
using DotNetNuke.UI.WebControls;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Returns early when phCustomFields holds no controls, when there are no field definition
        /// rows, or when eventRegistrationID is below 1, so no write is made without a registration
        /// ID. Otherwise each definition row in customFieldsData.Tables[0] produces at most one
        /// write, except multi-select fields, which write one row per selected item.
        /// </summary>
        private void SaveCustomFieldValues(int? articleEventRegistrationID, int templateGroupID, int eventRegistrationID)
        {
            if (phCustomFields.Controls.Count < 1) { return; }

            if (customFieldsData.Tables.Count == 0 || customFieldsData.Tables[0].Rows.Count == 0 || eventRegistrationID < 1)
                return;

            //Iterate throught the datatable contating custom fields to save accordingly!
            foreach (DataRow dr in customFieldsData.Tables[0].Rows)
            {
                // The FIELD_TYPE column is cast to CFControlType, and a value with no matching
                // case falls to default, so nothing is saved for that field.
                CFControlType fieldType = (CFControlType)Convert.ToInt32(dr[NewsDB.tblFields.FIELD_TYPE]);
                switch (fieldType)
                {
                    // Multi-line and single-line text fields share the "_tbTextLine" control and
                    // are stored exactly as typed, empty text included.
                    case CFControlType.TextArea:
                    case CFControlType.TEXTBOX_SL:
                        TextBox txtTextLine = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        if (txtTextLine != null)
                        {
                            CustomFieldsDB.InsertEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, txtTextLine.Text);
                        }
                        break;
                    case CFControlType.TEXTAREA_RICHTEXT:
                        DotNetNuke.UI.WebControls.DNNRichTextEditControl rteTextArea = (DotNetNuke.UI.WebControls.DNNRichTextEditControl)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_txtRichTextArea");
                        if (rteTextArea != null)
                        {
                            // A null editor value is stored as an empty string rather than being
                            // skipped.
                            CustomFieldsDB.InsertEventRegistrationCustomFieldRText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, rteTextArea.Value == null ? "" : rteTextArea.Value.ToString());
                        }
                        break;
                    case CFControlType.TEXTAREA_TEXTBOX:
                        TextBox txtTxtAreaInt = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        // Empty input is skipped and nothing is written, so an optional integer
                        // field left blank leaves no row.
                        if (txtTxtAreaInt != null && !string.IsNullOrEmpty(txtTxtAreaInt.Text))
                        {
                            //Text Area Integer is a Int
                            int txtVal;
                            // Text is trimmed before parsing, so " 42 " stores 42, while "4.5" or
                            // "abc" fails TryParse and is silently not saved.
                            if (Int32.TryParse(txtTxtAreaInt.Text.Trim(), out txtVal))
                            {
                                CustomFieldsDB.InsertEventRegistrationCustomFieldInt(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, txtVal);
                            }
                        }
                        break;
                    case CFControlType.TEXTAREA_TEXTBOX_D:
                        TextBox txtTxtAreaDec = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        if (txtTxtAreaDec != null && !string.IsNullOrEmpty(txtTxtAreaDec.Text))
                        {
                            decimal txtVal;
                            // NumberStyles.Any with the current culture accepts that culture's
                            // group separators, decimal mark and currency symbol, so under en-US
                            // "$1,234.50" parses to 1234.50. Input that does not parse is not
                            // saved.
                            if (decimal.TryParse(txtTxtAreaDec.Text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out txtVal))
                            {
                                CustomFieldsDB.InsertEventRegistrationCustomFieldDecimal(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, txtVal);
                            }
                        }
                        break;
                    case CFControlType.TEXTAREA_TEXTBOX_CURRENCY:
                        TextBox txtTxtAreaCur = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        if (txtTxtAreaCur != null && !string.IsNullOrEmpty(txtTxtAreaCur.Text))
                        {
                            decimal curVal;
                            if (decimal.TryParse(txtTxtAreaCur.Text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out curVal))
                            {
                                // Currency values are stored through the same decimal insert as
                                // plain decimal fields, so only the input type tells them apart.
                                CustomFieldsDB.InsertEventRegistrationCustomFieldDecimal(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, curVal);
                            }
                        }
                        break;
                    case CFControlType.TEXTAREA_TEXTBOX_C:
                        TextBox txtColor = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        if (txtColor != null)
                        {
                            // Colour fields are stored as raw text with no format check here.
                            CustomFieldsDB.InsertEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, txtColor.Text);
                        }
                        break;
                    case CFControlType.LABEL_VAL_EMAIL:
                        TextBox txtEmail = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        if (txtEmail != null)
                        {
                            // The trimmed text is written back into the textbox, so the control
                            // shows the trimmed value on the next render as well.
                            txtEmail.Text = txtEmail.Text.Trim();
                            // An optional, empty email is stored as an empty string. Any other
                            // value, including empty text on a mandatory field, goes to the else
                            // branch and gets the "mailto:" prefix unless the text already
                            // contains it.
                            if (Convert.ToBoolean(dr[NewsDB.tblFields.isMANDATORY]) == false && string.IsNullOrEmpty(txtEmail.Text))
                            {
                                CustomFieldsDB.InsertEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, string.Empty);
                            }
                            else
                            {
                                string emailValue;
                                if (txtEmail.Text.Contains("mailto:"))
                                {
                                    emailValue = txtEmail.Text;
                                }
                                else
                                {
                                    emailValue = "mailto:" + txtEmail.Text;
                                }
                                CustomFieldsDB.InsertEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, emailValue);
                            }
                        }
                        break;
                    case CFControlType.TEXT_VAL_URL:
                        TextBox txtUrl = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        if (txtUrl != null)
                        {
                            CustomFieldsDB.InsertEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, txtUrl.Text);
                        }
                        break;
                    case CFControlType.LABEL_VAL_TEL:
                        TextBox txtTel = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTextLine");
                        if (txtTel != null)
                        {
                            CustomFieldsDB.InsertEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, txtTel.Text);
                        }
                        break;
                    case CFControlType.LABEL_VAL_DATE:
                        // Date fields use their own "_tbDatePicker" suffix instead of
                        // "_tbTextLine".
                        TextBox txtDatePicker = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbDatePicker");
                        if (txtDatePicker != null)
                        {
                            txtDatePicker.Text = txtDatePicker.Text.Trim();
                            if (Convert.ToBoolean(dr[NewsDB.tblFields.isMANDATORY]) == false && string.IsNullOrEmpty(txtDatePicker.Text))
                            {
                                // An optional, empty date passes null as the value. An entered
                                // date that DateTime.TryParse rejects writes nothing at all.
                                CustomFieldsDB.InsertUpdateDeleteEventRegistrationCustomFieldDateTime(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, null);
                            }
                            else if (DateTime.TryParse(txtDatePicker.Text, out DateTime dt))
                            {

                                // The time defaults to 00:01 and is only replaced when time entry
                                // is enabled and a valid "hour:minute" value was posted.
                                int contentHour = 0;
                                int contentMinute = 1;

                                if (!string.IsNullOrEmpty(dr[NewsDB.tblFields.JSON_DATA].ToString()))
                                {
                                    // The JSON_DATA column is parsed as XML, and time entry counts
                                    // as enabled only when its root has an "enableTime" element
                                    // whose value converts to true. XDocument.Parse throws on text
                                    // that is not well-formed XML.
                                    XDocument xmlData = XDocument.Parse(dr[NewsDB.tblFields.JSON_DATA].ToString());
                                    if (xmlData.Root.Element("enableTime") != null && Convert.ToBoolean(xmlData.Root.Element("enableTime").Value))
                                    {
                                        TextBox txtTimePicker = (TextBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_tbTimePicker");
                                        if (txtTimePicker != null && txtTimePicker.Text.Contains(":"))
                                        {
                                            var timeVal = (txtTimePicker.Text).Split(':');
                                            // Only a two-part value is used: "14:30" gives hour 14
                                            // and minute 30, while "14:30:00" splits into three
                                            // parts and keeps 00:01.
                                            if (timeVal.Length == 2)
                                            {
                                                // TryParse sets its out argument even on failure, so
                                                // a half-parsed value such as "14:xx" would leave
                                                // hour 14 with minute 0. Both are reset to keep the
                                                // 00:01 default.
                                                if (!Int32.TryParse(timeVal[0], out contentHour) || !Int32.TryParse(timeVal[1], out contentMinute))
                                                {
                                                    contentHour = 0;
                                                    contentMinute = 1;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Builds the local date with the chosen hour and minute and zero
                                // seconds, then converts it to UTC using the portal settings and
                                // the daylight-saving hours before storing it.
                                CustomFieldsDB.InsertUpdateDeleteEventRegistrationCustomFieldDateTime(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, DateTimeHelper.ConvertDateTimeToUTC(new DateTime(dt.Year, dt.Month, dt.Day, contentHour, contentMinute, 0), PortalSettings, GetDaylightSavingHours()));


                            }
                        }
                        break;
                    case CFControlType.LABEL_VAL_CHECKBOX:
                        CheckBox chkBox = (CheckBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_ckboxVal");
                        if (chkBox != null)
                        {
                            // A checkbox always writes its Checked state when the control exists,
                            // so false is stored explicitly.
                            CustomFieldsDB.InsertEventRegistrationCustomFieldBit(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, chkBox.Checked);
                        }
                        break;
                    case CFControlType.DROPDOWNLIST:
                        DropDownList ddlDropdownList = (DropDownList)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_dllDropdown");
                        if (ddlDropdownList != null && ddlDropdownList.SelectedValue != null)
                        {
                            // The selected value must be an integer option ID, because
                            // Convert.ToInt32 turns it into the option key passed first, ahead of
                            // the field and registration IDs.
                            CustomFieldsDB.InsertEventRegistrationCustomFieldDdlSelectedVal(Convert.ToInt32(ddlDropdownList.SelectedValue), Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID);
                        }
                        break;
                    case CFControlType.RADIOBUTTONLIST:
                        RadioButtonList rbRadioButtonList = (RadioButtonList)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_rbtnlRadioButton");
                        // A radio list with no selection is skipped, so nothing is written for it.
                        if (rbRadioButtonList != null && !string.IsNullOrEmpty(rbRadioButtonList.SelectedValue))
                        {
                            CustomFieldsDB.InsertEventRegistrationCustomFieldDdlSelectedVal(Convert.ToInt32(rbRadioButtonList.SelectedValue), Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID);
                        }
                        break;
                    case CFControlType.MULTIDROPDOWN:
                        ListBox dllMultiDropdown = (ListBox)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_dllMultiDropdown");
                        if (dllMultiDropdown != null)
                        {
                            // Each selected item gets its own insert, so picking three options
                            // writes three rows and picking none writes nothing.
                            foreach (ListItem li in dllMultiDropdown.Items)
                            {
                                if (li.Selected)
                                {
                                    CustomFieldsDB.InsertEventRegistrationCustomFieldDdlSelectedVal(Convert.ToInt32(li.Value), Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID);
                                }
                            }
                        }
                        break;
                    case CFControlType.CHECKBOXLIST:
                        CheckBoxList cblCheckBoxList = (CheckBoxList)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_cblCheckBoxes");
                        if (cblCheckBoxList != null && cblCheckBoxList.SelectedValue != null)
                        {
                            // Same one-row-per-checked-item rule as the multi-select list, with
                            // each item value converted to an integer option ID.
                            foreach (ListItem li in cblCheckBoxList.Items)
                            {
                                if (li.Selected)
                                {
                                    CustomFieldsDB.InsertEventRegistrationCustomFieldDdlSelectedVal(Convert.ToInt32(li.Value), Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID);
                                }
                            }
                        }
                        break;
                    case CFControlType.FILE_UPLOAD:
                        // hfUploadFieldState holds entries shaped like ";<fieldID>:<fileName>",
                        // and existingFileName receives the name recorded for this field, or stays
                        // empty when there is none.
                        string existingFileName = string.Empty;

                        if (hfUploadFieldState.Value.Contains(";" + dr[NewsDB.tblFields.FIELD_ID].ToString() + ":"))
                        {
                            // The +2 skips the ";" and ":" around the field ID. For
                            // ";12:report.pdf;15:a.png" and field 12, IndexOf gives 0, the start
                            // is 0 + 2 + 2 = 4, and the substring is "report.pdf;15:a.png", which
                            // is cut at the next ";" to leave "report.pdf".
                            existingFileName = hfUploadFieldState.Value.Substring(hfUploadFieldState.Value.IndexOf(";" + dr[NewsDB.tblFields.FIELD_ID].ToString() + ":") + 2 + dr[NewsDB.tblFields.FIELD_ID].ToString().Length);
                            if (existingFileName.Contains(";"))
                            {
                                existingFileName = existingFileName.Substring(0, existingFileName.IndexOf(";"));
                            }
                        }

                        // Each article and registration pair gets its own folder, and the delete
                        // branch and the save branch both build paths from it.
                        string folderToUpload = PortalSettings.HomeDirectory + "/EventRegistrationData/ArticleID/" + GetCurrentArticle().ArticleID + "/EventRegID/" + eventRegistrationID + "/";
                        FileUpload fileUpload = (FileUpload)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_fuFileUploader");
                        // This branch clears the field when there is no upload control, or when no
                        // new file was posted and the state entry holds the "DeleteThisFile"
                        // marker. Any stored file is deleted from disk, with delete errors
                        // ignored, and the stored name is emptied. A posted file with a disallowed
                        // extension, or no file without the marker, matches neither branch and
                        // leaves the stored value unchanged.
                        if (fileUpload == null || (!fileUpload.HasFile && existingFileName == "DeleteThisFile"))
                        {
                            // The file to delete is looked up from the database value rather than
                            // from the hidden-field entry, so the path matches what was actually
                            // saved.
                            string existingFileNameDB = CustomFieldsDB.GetEventRegistrationCustomFieldTextValue(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID);
                            if (!string.IsNullOrEmpty(existingFileNameDB) && File.Exists(Server.MapPath(folderToUpload + existingFileNameDB)))
                            {
                                //Delete File from Folder.
                                try { File.Delete(Server.MapPath(folderToUpload + existingFileNameDB)); }
                                catch { }
                            }
                            //No file was uploaded....
                            CustomFieldsDB.InsertUpdateEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, string.Empty);
                            // After clearing, the uploader button is shown again with inline-block
                            // display so a new file can be picked on the returned page.
                            HtmlInputButton uploader = (HtmlInputButton)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_uploader");
                            if (uploader != null)
                            {
                                uploader.Style["display"] = "inline-block";
                            }
                        }
                        else if (fileUpload.HasFile && DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(Path.GetExtension(fileUpload.FileName)))
                        {
                            //Prepare the uploaded file for saving!
                            string extension = Path.GetExtension(fileUpload.FileName);
                            // The base name is URL-decoded and stripped of characters invalid in
                            // file names. The extension is kept separately and was already checked
                            // against the host whitelist.
                            string fileName = StringHelpers.RemoveInvalidFileNameCharacters(HttpUtility.UrlDecode(Path.GetFileNameWithoutExtension(fileUpload.FileName)));

                            if (!Directory.Exists(Server.MapPath(folderToUpload)))
                            {
                                // The per-registration folder is created on the first upload,
                                // because SaveAs needs the directory to exist.
                                Directory.CreateDirectory(Server.MapPath(folderToUpload));
                            }

                            //Check if file available!
                            fileName = StringHelpers.GetAvailableFileName(Server.MapPath(folderToUpload), fileName, extension);

                            //Save file!
                            fileUpload.SaveAs(Server.MapPath(folderToUpload + fileName));

                            //Save Data in DataBase for later use!
                            CustomFieldsDB.InsertUpdateEventRegistrationCustomFieldText(Convert.ToInt32(dr[NewsDB.tblFields.FIELD_ID]), eventRegistrationID, fileName);

                            // The panel's content is replaced with the saved file name, so this
                            // response shows the name actually stored.
                            Panel pnlFileTxt = (Panel)phCustomFields.FindControl(templateGroupID.ToString() + "_CfId" + dr[NewsDB.tblFields.FIELD_ID].ToString() + "_pnlFileTxt");
                            if (pnlFileTxt != null)
                            {
                                pnlFileTxt.Controls.Clear();
                                pnlFileTxt.Controls.Add(new LiteralControl("" + fileName));
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the ApproveComments flag from the permissions given by GetPermissions.
        /// </summary>
        protected bool IsComentModerator()
        {
            return GetPermissions().ApproveComments;
        }

    }
}
