/*
 * Keeps chains of dependent custom-field choice lists in step on postback: when a parent
 * DropDownList or CheckBoxList changes, its child lists are refilled, enabled, disabled or
 * emptied. Child relations come from the rows of customFieldsData.Tables[0], linked by
 * ParentCFElementID. Child controls are found in phCustomFields by IDs of the form
 * templateGroupID_customFieldID_ddl or _cbl. The options to show are loaded through
 * CustomFieldsDB.GetMultiControlsElementsByParent. Both handlers and ResetDependentControls share
 * the customFieldTriggers list, which records which parent field last filled which child field;
 * each refill replaces that record and each reset removes it.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexNews.CustomFields;
using System.Linq;
using System.Collections.Generic;
using DotNetNuke.Entities.Users;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : Library.Core.NewsBase
    {
        #region Methods
        /// <summary>
        /// Empties and disables every descendant list of parentElementID of the given type, depth
        /// first, and drops their trigger records. The descendants are read from customFieldsData,
        /// not from the controls. A child whose control is not found in phCustomFields is skipped,
        /// and its own descendants are not visited.
        /// </summary>
        private void ResetDependentControls(int parentElementID, int templateGroupID, int cfType)
        {
            // Selects the element rows whose parent is parentElementID. The CustomFieldID<> clause
            // keeps a field from being listed as its own child; without it, the recursive call
            // below would call itself with the same ID.
            DataRow[] childsOFParentElement = customFieldsData.Tables[0].Select("ParentCFElementID=" + parentElementID.ToString() + " AND CustomFieldID<>" + parentElementID.ToString() + " AND IsElement=1");
            // With no child rows nothing happens, which ends the recursion at the leaves of the
            // tree.
            if (childsOFParentElement.Length > 0)
            {
                ListItem defaultItem;
                // cfType is used for every child, so a DropDownList parent only resets
                // DropDownList children and a CheckBoxList parent only resets CheckBoxList
                // children.
                for (int i = 0; i < childsOFParentElement.Length; i++)
                {
                    switch (cfType)
                    {
                        case (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList:
                            // Control IDs join the template group, the child field ID and a type
                            // suffix; for group 5 and child 12 this looks up 5_12_ddl.
                            DropDownList ddl = (DropDownList)phCustomFields.FindControl(templateGroupID + "_" +
                                                          childsOFParentElement[i][CFConstants.CustomFieldIDColumn].ToString() +
                                                          "_ddl");
                            if (ddl != null)
                            {
                                // The grandchildren are reset before this child is cleared, so the
                                // whole subtree ends up empty whatever its depth.
                                ResetDependentControls(
                                    Convert.ToInt32(childsOFParentElement[i][CFConstants.CustomFieldIDColumn]),
                                    templateGroupID,
                                    (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList
                                    );

                                // The default item is kept as the only entry, so the disabled list
                                // still shows its placeholder.
                                if (ddl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue) != null)
                                {
                                    defaultItem = ddl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue);
                                    ddl.Items.Clear();
                                    ddl.Items.Add(defaultItem);
                                    ddl.Enabled = false;
                                }
                                else
                                {
                                    // Without a default item the list is left with no items at
                                    // all.
                                    ddl.Items.Clear();
                                    ddl.Enabled = false;
                                }

                                // Removes the record saying this parent filled this child. Because
                                // of the break, only the first matching record goes, and the
                                // removal never runs on with shifted indexes.
                                for (int j = 0; j < this.customFieldTriggers.Count; j++)
                                {
                                    if (this.customFieldTriggers[j].CustomFieldTypeID == (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList && 
                                        this.customFieldTriggers[j].TriggerdByCustomFieldID == parentElementID &&
                                        this.customFieldTriggers[j].TriggeredCustomFieldID == Convert.ToInt32(childsOFParentElement[i][CFConstants.CustomFieldIDColumn]))
                                    {
                                        this.customFieldTriggers.RemoveAt(j);
                                        break;
                                    }
                                }
                            }
                            break;

                        // The CheckBoxList case follows the DropDownList case, but it keeps no
                        // default item and also hides the child's chevron element.
                        case (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList:
                            CheckBoxList cbl = (CheckBoxList)phCustomFields.FindControl(templateGroupID + "_" +
                                                          childsOFParentElement[i][CFConstants.CustomFieldIDColumn].ToString() +
                                                          "_cbl");
                            if (cbl != null)
                            {
                                ResetDependentControls(
                                    Convert.ToInt32(childsOFParentElement[i][CFConstants.CustomFieldIDColumn]),
                                    templateGroupID,
                                    (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList
                                    );

                                // The chevron element's ID joins cf_chvDiv_, the child field ID
                                // and the ModuleId; it is hidden only when it exists.
                                HtmlGenericControl chevronDiv = (HtmlGenericControl)phCustomFields.FindControl("cf_chvDiv_" +
                                                              childsOFParentElement[i][CFConstants.CustomFieldIDColumn].ToString() +
                                                              "_" + this.ModuleId);
                                if (chevronDiv != null)
                                {
                                    // Uses CSS visibility rather than display, so the hidden
                                    // chevron keeps its place in the layout.
                                    chevronDiv.Style["visibility"] = "hidden";
                                }

                                // All items are removed, including any that were checked, so none
                                // of the old choices survive the reset.
                                cbl.Items.Clear();
                                cbl.Enabled = false;

                                // Drops the first CheckBoxList trigger record from this parent to
                                // this child, as in the DropDownList case.
                                for (int j = 0; j < this.customFieldTriggers.Count; j++)
                                {
                                    if (this.customFieldTriggers[j].CustomFieldTypeID == (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList &&
                                        this.customFieldTriggers[j].TriggerdByCustomFieldID == parentElementID &&
                                        this.customFieldTriggers[j].TriggeredCustomFieldID == Convert.ToInt32(childsOFParentElement[i][CFConstants.CustomFieldIDColumn]))
                                    {
                                        this.customFieldTriggers.RemoveAt(j);
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change in a custom-field DropDownList. It either clears its children when
        /// nothing real is chosen, or refills each child with the options tied to the chosen value.
        /// When the database returns no children for the value, it resets the children listed in
        /// customFieldsData.
        /// </summary>
        protected void DdlSelectedIndexChangedCF(object sender, EventArgs e)
        {
            if (sender is DropDownList)
            {
                DropDownList selectedDdl = (DropDownList)sender;
                if (selectedDdl != null)
                {
                    int templateGroupID = 0;
                    int selectedCustomFieldId = 0;
                    // Splits an ID such as 5_12_ddl into 5, 12 and ddl; the first two become
                    // templateGroupID and selectedCustomFieldId.
                    string[] idParts = selectedDdl.ID.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // The event is acted on only when hfLastSelectedIndexChanged names this same
                    // field. Other dropdowns whose SelectedIndexChanged fires in the same postback
                    // are ignored, so only the control the user last changed drives the cascade.
                    if (idParts.Length > 1 && int.TryParse(idParts[0], out templateGroupID) && int.TryParse(idParts[1], out selectedCustomFieldId) &&
                        hfLastSelectedIndexChanged.Value != "" && Convert.ToInt32(hfLastSelectedIndexChanged.Value) == selectedCustomFieldId)
                    {
                        // hide the current controls
                        if (string.IsNullOrEmpty(selectedDdl.SelectedValue) || selectedDdl.SelectedValue == CFConstants.CustomFieldsDefaultValue)
                        {
                            // An empty or default selection means no parent choice, so every child
                            // list of this field is found from customFieldsData and reset.
                            DataRow[] childsOFParentDropDown = customFieldsData.Tables[0].Select("ParentCFElementID=" + selectedCustomFieldId.ToString() +
                                                      " AND CustomFieldID<>" + selectedCustomFieldId.ToString() + " AND IsElement=1");
                            if (childsOFParentDropDown.Length > 0)
                            {
                                foreach (DataRow row in childsOFParentDropDown)
                                {
                                    DropDownList childDdl = (DropDownList)phCustomFields.FindControl(templateGroupID + "_" +
                                                // Child Chice ID
                                                row[CFConstants.CustomFieldIDColumn].ToString() + "_ddl");
                                    if (childDdl != null)
                                    {
                                        // Clears the child's own descendants first, then the child
                                        // itself.
                                        ResetDependentControls(
                                            Convert.ToInt32(row[CFConstants.CustomFieldIDColumn]),
                                            templateGroupID,
                                            (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList
                                        );

                                        ListItem defaultItem;
                                        // Keeps only the default item when there is one; otherwise
                                        // the child is left with no items.
                                        if (childDdl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue) != null)
                                        {
                                            defaultItem = childDdl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue);
                                            childDdl.Items.Clear();
                                            childDdl.Items.Add(defaultItem);
                                        }
                                        else 
                                        {
                                            childDdl.Items.Clear();
                                        }
                                        childDdl.Enabled = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // If the triggerd by control is not the first chice, show the child container
                            List<CFMultiElementInfo> childsOFParent = CustomFieldsDB.GetMultiControlsElementsByParent(selectedCustomFieldId, Convert.ToInt32(selectedDdl.SelectedValue),
                                                        (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList, templateGroupID, string.Empty, GetCurrentLocale());
                            // The DropDownList's value must parse as an integer. The returned
                            // entries are grouped by child field: consecutive entries with the
                            // same CustomFieldID are the options for one child control. An entry
                            // with FieldElementID 0 marks a child that has no option for this
                            // value.
                            if (childsOFParent.Any())
                            {
                                // Holds the child's selection from before the refill, so it can be
                                // restored when that option is still offered.
                                string oldValue = string.Empty;
                                for (int i = 0; i < childsOFParent.Count; i++)
                                {
                                    CFMultiElementInfo item = childsOFParent[i];

                                    // The entry's CustomFieldID names the child control. When no
                                    // control matches, the entries of that group are stepped
                                    // through one by one and skipped.
                                    DropDownList ddl = (DropDownList)phCustomFields.FindControl(templateGroupID + "_" +
                                                              // Child Chice ID
                                                              item.CustomFieldID + "_ddl");
                                    if (ddl != null)
                                    {
                                        oldValue = ddl.SelectedValue;
                                        ListItem defaultItem;
                                        // The list is rebuilt from a single placeholder: the
                                        // existing default item if there is one, or else a new
                                        // DefaultNoneValue item carrying the default value.
                                        if (ddl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue) != null)
                                        {
                                            defaultItem = ddl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue);
                                            ddl.Items.Clear();
                                            ddl.Items.Add(defaultItem);
                                        }
                                        else
                                        {
                                            ddl.Items.Clear();
                                            ddl.Items.Add(new ListItem(CFConstants.DefaultNoneValue, CFConstants.CustomFieldsDefaultValue));
                                        }

                                        // A FieldElementID of 0 leaves the child with only its
                                        // placeholder and disables it.
                                        if (item.FieldElementID == 0)
                                        {
                                            ddl.Enabled = false;
                                        }
                                        else
                                        {
                                            ddl.Enabled = true;

                                            // Copies every consecutive entry for this same child
                                            // into the list while advancing the outer index. For
                                            // entries A1, A2, B1 starting at i=0, A1 and A2 are
                                            // added and i reaches 2. On B1 the loop sets i back to
                                            // 1, and the outer i++ moves it to 2, so B1 starts the
                                            // next child.
                                            for (int p = i; p < childsOFParent.Count; p++)
                                            {
                                                if (item.CustomFieldID != childsOFParent[p].CustomFieldID)
                                                {
                                                    // Steps back one place because the outer for loop
                                                    // increments i again; this way the first entry of
                                                    // the next child is not skipped.
                                                    i--;
                                                    break;
                                                }
                                                else
                                                {
                                                    i++;
                                                    ddl.Items.Add(new ListItem(childsOFParent[p].Text, childsOFParent[p].FieldElementID.ToString()));
                                                }
                                            }

                                            // Restores the earlier selection only when the new
                                            // options still include it; otherwise the placeholder
                                            // stays selected.
                                            if (ddl.Items.FindByValue(oldValue) != null)
                                            {
                                                ddl.SelectedValue = oldValue;
                                            }
                                        }

                                        // If there were previus opened grandchilds of this child choice controls, remove the old data
                                        for (int k = 0; k < this.customFieldTriggers.Count; k++)
                                        {
                                            // Removes the first existing record that this field
                                            // filled this child, so only the record added below
                                            // describes the current state.
                                            if (this.customFieldTriggers[k].CustomFieldTypeID == (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList &&
                                                this.customFieldTriggers[k].TriggerdByCustomFieldID == selectedCustomFieldId &&
                                                this.customFieldTriggers[k].TriggeredCustomFieldID == item.CustomFieldID)
                                            {
                                                this.customFieldTriggers.RemoveAt(k);
                                                
                                                break;
                                            }
                                        }

                                        // Add all data to last list to enable Child updates, triggerd by this control.
                                        CFLastTriggerdByList trigger = new CFLastTriggerdByList()
                                        {
                                            TriggerdByCustomFieldID = selectedCustomFieldId,
                                            TriggerdBySelectedValue = Convert.ToInt32(selectedDdl.SelectedValue),
                                            TriggeredCustomFieldID = item.CustomFieldID,
                                            CustomFieldTypeID = (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList
                                        };
                                        // Contains compares with the element type's Equals. The
                                        // new record is added only when no equal one is already in
                                        // the list.
                                        if (!this.customFieldTriggers.Contains(trigger))
                                        {
                                            this.customFieldTriggers.Add(trigger);
                                        }

                                        // When the refilled child has no real selection, for
                                        // instance because its old value is no longer offered, its
                                        // own children are now out of date and are reset in the
                                        // same way.
                                        if (string.IsNullOrEmpty(ddl.SelectedValue) || ddl.SelectedValue == CFConstants.CustomFieldsDefaultValue)
                                        {
                                            // Finds the grandchildren of the selected field,
                                            // meaning the rows whose parent is this child field.
                                            DataRow[] childsOFParentChild = customFieldsData.Tables[0].Select("ParentCFElementID=" + item.CustomFieldID.ToString() +
                                                                            " AND CustomFieldID<>" + item.CustomFieldID.ToString() + " AND IsElement=1");
                                            if (childsOFParentChild.Length > 0)
                                            {
                                                foreach (DataRow row in childsOFParentChild)
                                                {
                                                    DropDownList childDdl = (DropDownList)phCustomFields.FindControl(templateGroupID + "_" +
                                                                // Child Chice ID
                                                                row[CFConstants.CustomFieldIDColumn].ToString() + "_ddl");
                                                    if (childDdl != null)
                                                    {
                                                        // Each grandchild's subtree is cleared before the
                                                        // grandchild itself, which keeps or adds a
                                                        // placeholder and is then disabled.
                                                        ResetDependentControls(
                                                            Convert.ToInt32(row[CFConstants.CustomFieldIDColumn]),
                                                            templateGroupID,
                                                            (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList
                                                        );

                                                        ListItem defaultChildItem;
                                                        if (childDdl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue) != null)
                                                        {
                                                            defaultChildItem = childDdl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue);
                                                            childDdl.Items.Clear();
                                                            childDdl.Items.Add(defaultChildItem);
                                                        }
                                                        else
                                                        {
                                                            childDdl.Items.Clear();
                                                            childDdl.Items.Add(new ListItem(CFConstants.DefaultNoneValue, CFConstants.CustomFieldsDefaultValue));
                                                        }
                                                        childDdl.Enabled = false;

                                                        // Also drops the first record that this child filled
                                                        // this grandchild, since the grandchild now has no
                                                        // data.
                                                        for (int m = 0; m < this.customFieldTriggers.Count; m++)
                                                        {
                                                            if (this.customFieldTriggers[m].CustomFieldTypeID == (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList &&
                                                                this.customFieldTriggers[m].TriggerdByCustomFieldID == item.CustomFieldID &&
                                                                this.customFieldTriggers[m].TriggeredCustomFieldID == Convert.ToInt32(row[CFConstants.CustomFieldIDColumn]))
                                                            {
                                                                this.customFieldTriggers.RemoveAt(m);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else // If there isn't any child choice trigger by this DropDown show all grandelement controls.
                            {
                                // No child options came back for the chosen value, so every child
                                // listed in customFieldsData is reset, as for an empty selection.
                                DataRow[] childsOFParentElement = customFieldsData.Tables[0].Select("ParentCFElementID=" + selectedCustomFieldId.ToString() +
                                                      " AND CustomFieldID<>" + selectedCustomFieldId.ToString() + " AND IsElement=1");
                                if (childsOFParentElement.Length > 0)
                                {
                                    foreach (DataRow row in childsOFParentElement)
                                    {
                                        DropDownList childDdl = (DropDownList)phCustomFields.FindControl(templateGroupID + "_" +
                                                    // Child Chice ID
                                                    row[CFConstants.CustomFieldIDColumn].ToString() + "_ddl");
                                        if (childDdl != null)
                                        {
                                            ResetDependentControls(
                                                Convert.ToInt32(row[CFConstants.CustomFieldIDColumn]),
                                                templateGroupID,
                                                (int)CFConstants.CustomFieldsChoiceElementEnum.DropDownList
                                            );

                                            ListItem defaultItem;
                                            if (childDdl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue) != null)
                                            {
                                                defaultItem = childDdl.Items.FindByValue(CFConstants.CustomFieldsDefaultValue);
                                                childDdl.Items.Clear();
                                                childDdl.Items.Add(defaultItem);
                                            }
                                            else
                                            {
                                                // As in the empty-selection branch, a child with no
                                                // default item is left without items.
                                                childDdl.Items.Clear();
                                            }
                                            childDdl.Enabled = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles a change in a custom-field CheckBoxList. It gathers all checked numeric values
        /// and refills each child CheckBoxList with the options tied to those values, keeping
        /// earlier ticks that are still offered. When nothing is checked or no child options come
        /// back, it resets the children from customFieldsData. Unlike the DropDownList handler, it
        /// does not check hfLastSelectedIndexChanged, and it does not reset grandchildren after a
        /// refill.
        /// </summary>
        protected void CblSelectedIndexChangedCF(object sender, EventArgs e)
        {
            if (sender is CheckBoxList)
            {
                CheckBoxList selectedCbl = (CheckBoxList)sender;
                if (selectedCbl != null)
                {
                    int templateGroupID = 0;
                    int selectedCustomFieldId = 0;
                    // An ID such as 5_12_cbl yields the template group 5 and the field 12.
                    string[] idParts = selectedCbl.ID.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (idParts.Length > 1 && int.TryParse(idParts[0], out templateGroupID) && int.TryParse(idParts[1], out selectedCustomFieldId))
                    {
                        int tempValue = 0;
                        string selectedChoicesIDs = "";
                        List<string> allSelectedInt = new List<string>();
                        // Collects each checked item whose value parses as an integer, once per
                        // distinct value. Items with non-numeric values are ignored.
                        for (int l = 0; l < selectedCbl.Items.Count; l++)
                        {
                            if (selectedCbl.Items[l].Selected && int.TryParse(selectedCbl.Items[l].Value, out tempValue) && !allSelectedInt.Contains(selectedCbl.Items[l].Value))
                            {
                                allSelectedInt.Add(selectedCbl.Items[l].Value);
                                // Each value is followed by the separator; with 3 and 7 checked
                                // the string is 3, separator, 7, separator.
                                selectedChoicesIDs += selectedCbl.Items[l].Value + CFConstants.CustomFieldsCheckBoxListIDSeparator;
                            }
                        }

                        // Any checked value sends the control to the refill path; none sends it to
                        // the reset branch at the end.
                        if (allSelectedInt.Count > 0)
                        {
                            // If the triggerd by control is not the first chice, show the child container
                            selectedChoicesIDs = selectedChoicesIDs.Remove(selectedChoicesIDs.Length - 1, 1);
                            // The trailing separator is removed by dropping one character, which
                            // only removes it fully when the separator is one character long. The
                            // joined IDs are passed with a parent value of 0, so the options
                            // depend on all checked choices rather than on a single one.
                            List<CFMultiElementInfo> childsOFParent = CustomFieldsDB.GetMultiControlsElementsByParent(selectedCustomFieldId, 0,
                                                        (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList, templateGroupID, selectedChoicesIDs, GetCurrentLocale());
                            // As in the dropdown handler, the entries are grouped by child
                            // CustomFieldID, and a FieldElementID of 0 means that child has
                            // nothing to show.
                            if (childsOFParent.Any())
                            {
                                for (int i = 0; i < childsOFParent.Count; i++)
                                {
                                    CFMultiElementInfo child = childsOFParent[i];

                                    // Finds the child CheckBoxList by its template group and field
                                    // ID; a group whose control is missing is passed over entry by
                                    // entry.
                                    CheckBoxList cbl = (CheckBoxList)phCustomFields.FindControl(templateGroupID + "_" +
                                                              // Child Chice ID
                                                              child.CustomFieldID + "_cbl");
                                    if (cbl != null)
                                    {
                                        // Records the child's currently checked numeric values
                                        // before its items are removed, so they can be ticked
                                        // again after the refill.
                                        List<string> oldValues = new List<string>();
                                        for (int k = 0; k < cbl.Items.Count; k++)
                                        {
                                            if (cbl.Items[k].Selected && int.TryParse(cbl.Items[k].Value, out tempValue) && !oldValues.Contains(cbl.Items[k].Value))
                                            {
                                                oldValues.Add(cbl.Items[k].Value);
                                            }
                                        }
                                        // The child is emptied before either branch, so a disabled
                                        // child ends up with no items.
                                        cbl.Items.Clear();
                                        
                                        // A child with no options is disabled and its chevron
                                        // element is hidden.
                                        if (child.FieldElementID == 0)
                                        {
                                            cbl.Enabled = false;

                                            HtmlGenericControl chevronDiv = (HtmlGenericControl)phCustomFields.FindControl("cf_chvDiv_" +
                                                              child.CustomFieldID +
                                                              "_" + this.ModuleId);
                                            if (chevronDiv != null)
                                            {
                                                chevronDiv.Style["visibility"] = "hidden";
                                            }
                                        }
                                        else
                                        {
                                            cbl.Enabled = true;

                                            // Uses the same walk as the dropdown handler: it adds
                                            // options while the CustomFieldID stays the same, then
                                            // steps i back by one so the outer loop starts at the
                                            // next child's first entry.
                                            for (int k = i; k < childsOFParent.Count; k++)
                                            {
                                                if (child.CustomFieldID != childsOFParent[k].CustomFieldID)
                                                {
                                                    i--;
                                                    break;
                                                }
                                                else
                                                {
                                                    i++;
                                                    ListItem item = new ListItem();
                                                    // Pads the label with non-breaking space entities
                                                    // and indents each option by 10px through an inline
                                                    // style.
                                                    item.Text = "&nbsp;" + childsOFParent[k].Text + "&nbsp;";
                                                    item.Value = childsOFParent[k].FieldElementID.ToString();
                                                    item.Attributes.Add("style", "margin-left:10px");
                                                    cbl.Items.Add(item);
                                                }
                                            }

                                            // Ticks again each earlier value that is still among
                                            // the new options; values that are no longer offered
                                            // are dropped.
                                            if (oldValues.Count > 0)
                                            {
                                                foreach (string val in oldValues)
                                                {
                                                    foreach (ListItem item in cbl.Items)
                                                    {
                                                        if (item.Value == val)
                                                        {
                                                            item.Selected = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            // A child that received options has its chevron
                                            // element made visible.
                                            HtmlGenericControl chevronDiv = (HtmlGenericControl)phCustomFields.FindControl("cf_chvDiv_" +
                                                              child.CustomFieldID +
                                                              "_" + this.ModuleId);
                                            if (chevronDiv != null)
                                            {
                                                chevronDiv.Style["visibility"] = "visible";
                                            }
                                        }

                                        // If there were previus opened grandchilds of this child choice controls, remove the old data
                                        for (int k = 0; k < this.customFieldTriggers.Count; k++)
                                        {
                                            // Removes the first existing record that this field
                                            // filled this child, before the current one is
                                            // recorded.
                                            if (this.customFieldTriggers[k].CustomFieldTypeID == (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList &&
                                                this.customFieldTriggers[k].TriggerdByCustomFieldID == selectedCustomFieldId &&
                                                this.customFieldTriggers[k].TriggeredCustomFieldID == child.CustomFieldID)
                                            {
                                                this.customFieldTriggers.RemoveAt(k);
                                                
                                                break;
                                            }
                                        }

                                        // Add all data to last list to enable Child updates, triggerd by this control.
                                        CFLastTriggerdByList trigger = new CFLastTriggerdByList()
                                        {
                                            TriggerdByCustomFieldID = selectedCustomFieldId,
                                            TriggerdBySelectedValues = selectedChoicesIDs,
                                            TriggeredCustomFieldID = child.CustomFieldID,
                                            CustomFieldTypeID = (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList
                                        };
                                        // The record stores the joined checked IDs in
                                        // TriggerdBySelectedValues rather than a single value, and
                                        // it is added only when no equal record is present.
                                        if (!this.customFieldTriggers.Contains(trigger))
                                        {
                                            this.customFieldTriggers.Add(trigger);
                                        }
                                    }
                                }
                            }
                            else // If there isn't any child choice trigger by this CheckBoxList show all grandelement controls.
                            {
                                // No child options came back for the checked values, so each child
                                // CheckBoxList listed in customFieldsData is reset.
                                DataRow[] childsOFCG = customFieldsData.Tables[0].Select("ParentCFElementID=" + selectedCustomFieldId.ToString() +
                                                        " AND CustomFieldID<>" + selectedCustomFieldId.ToString() + " AND IsElement=1");
                                if (childsOFCG.Length > 0)
                                {
                                    foreach (DataRow row in childsOFCG)
                                    {
                                        CheckBoxList cbl = (CheckBoxList)phCustomFields.FindControl(templateGroupID + "_" +
                                                    // Child Chice ID
                                                    row[CFConstants.CustomFieldIDColumn].ToString() + "_cbl");
                                        if (cbl != null)
                                        {
                                            // Clears the child's subtree first, then hides its
                                            // chevron, empties it and disables it.
                                            ResetDependentControls(
                                                Convert.ToInt32(row[CFConstants.CustomFieldIDColumn]),
                                                templateGroupID,
                                                (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList
                                            );

                                            HtmlGenericControl chevronDiv = (HtmlGenericControl)phCustomFields.FindControl("cf_chvDiv_" +
                                                            row[CFConstants.CustomFieldIDColumn].ToString() +
                                                            "_" + this.ModuleId);
                                            if (chevronDiv != null)
                                            {
                                                chevronDiv.Style["visibility"] = "hidden";
                                            }

                                            cbl.Items.Clear();
                                            cbl.Enabled = false;
                                        }
                                    }
                                }
                            }
                        }
                        else // If there aren't any selected chices
                        {
                            // With nothing checked, the same reset is applied to every child
                            // CheckBoxList of this field.
                            DataRow[] childsOFCG = customFieldsData.Tables[0].Select("ParentCFElementID=" + selectedCustomFieldId.ToString() +
                                                    " AND CustomFieldID<>" + selectedCustomFieldId.ToString() + " AND IsElement=1");
                            if (childsOFCG.Length > 0)
                            {
                                foreach (DataRow row in childsOFCG)
                                {
                                    CheckBoxList cbl = (CheckBoxList)phCustomFields.FindControl(templateGroupID + "_" +
                                                // Child Chice ID
                                                row[CFConstants.CustomFieldIDColumn].ToString() + "_cbl");
                                    if (cbl != null)
                                    {
                                        // The recursive call clears deeper levels and removes
                                        // their trigger records. The record for this field and
                                        // this child is not removed here.
                                        ResetDependentControls(
                                            Convert.ToInt32(row[CFConstants.CustomFieldIDColumn]),
                                            templateGroupID,
                                            (int)CFConstants.CustomFieldsChoiceElementEnum.CheckBoxList
                                        );

                                        HtmlGenericControl chevronDiv = (HtmlGenericControl)phCustomFields.FindControl("cf_chvDiv_" +
                                                        row[CFConstants.CustomFieldIDColumn].ToString() +
                                                        "_" + this.ModuleId);
                                        if (chevronDiv != null)
                                        {
                                            chevronDiv.Style["visibility"] = "hidden";
                                        }

                                        cbl.Items.Clear();
                                        cbl.Enabled = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
