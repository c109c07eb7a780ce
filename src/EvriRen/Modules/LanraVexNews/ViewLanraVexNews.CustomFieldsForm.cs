/*
 * Builds the editing controls for the custom fields of one template group. It loads the group's
 * field rows for the current locale into customFieldsData and, for each row, adds a Panel holding
 * a label, an input chosen by the row's control type, and that input's validators. Every control
 * ID is made from the group ID, the lookup separator under key 790, the row's key-796 value and a
 * suffix for the control's role, which is how validators, labels and posted values are matched up.
 * Dropdown and check-box-list rows can drive one another: trigger flags are checked against the
 * other rows, and on postback a hidden field names the last list that changed, so dependent lists
 * are refilled from the chosen parent elements. The method also feeds the class-level
 * dynamicControls, uploadFieldIds and uploadFields lists and the isCustomFieldsPostBack and
 * isCheckBoxListPostBack flags, then makes a second pass that sets each label's text, help text
 * and target control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvriRen.Modules.LanraVexNews.Library.Core;
using DotNetNuke.UI.WebControls;
using System.Web.UI;
using System.Globalization;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Library.Data;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using System.Data;
using DotNetNuke.UI.UserControls;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// isPreview only decides whether the finished pane renders; the controls are built the
        /// same way in both modes. The method reads IsPostBack and the posted hidden field
        /// hfCFLastTriggerdByList, and it must build the same control IDs on every request so
        /// ASP.NET can match posted values and view state to the dynamically created controls.
        /// </summary>
        private void BuildCustomFields(Int32 _TemplateGroupID, bool isPreview)
        {
            // Zero and negative IDs end the method before anything changes, so
            // customFieldsTemplateGroupId and customFieldsData keep their previous values and
            // phCustomFields is untouched.
            if (_TemplateGroupID < 1) return;
            // Stored before the rows are fetched, so the group ID is recorded even when the group
            // turns out to have no fields.
            customFieldsTemplateGroupId = _TemplateGroupID;
            // Replaces the shared customFieldsData. Code further down writes flag values back into
            // these rows, so those in-memory edits are what any later reader of customFieldsData
            // sees; the database itself is not touched here.
            customFieldsData = CustomFieldsDB.GetTemplateCustomFieldsLoc(_TemplateGroupID, GetCurrentLocale());
            // Only the first table of the result is used; with no rows the placeholder keeps its
            // current visibility and no controls are added.
            if (customFieldsData.Tables[0].Rows.Count < 1) return;
            // Shown only once at least one field row exists.
            phCustomFields.Visible = true;
            // Collects one Panel per row; it reaches the page only after the loop, wrapped in the
            // pane built at the end.
            PlaceHolder fieldsHolder = new PlaceHolder();
            // Pairs of label ID and input ID collected per row; the second pass uses them to tell
            // each label which control it describes. Rows that produce no input (an unknown
            // control type, or radio and list fields without choices) add no pair.
            List<ArticleTitleSource> labelledControls = new List<ArticleTitleSource>();
            foreach (DataRow field in customFieldsData.Tables[0].Rows)
            {
                // One wrapper per field row; children are added in the order label, input, then
                // validators, and that is the order they render in.
                Panel myDiv = new Panel();
                myDiv.CssClass = 
				StringTable.StringLookup.Get(692);
                Control myLabel = new Control();
                // Loads the label as a user control from the path under key 730; the cast throws
                // InvalidCastException if that control is not a LabelControl. Its text and target
                // are filled only in the second pass.
                myLabel = (LabelControl)LoadControl(
				StringTable.StringLookup.Get(730));
                // Label ID pattern: group ID, separator key 790, the row's key-796 value, label
                // suffix key 826. For group 12 and a key-796 value of 34 this is "12" + separator
                // + "34" + suffix; the second pass rebuilds exactly this string to find the label
                // again.
                myLabel.ID = _TemplateGroupID 
				+ 
				StringTable.StringLookup.Get(790) 
				+ 
				field[
				StringTable.StringLookup.Get(796)].ToString()
				+ 
				StringTable.StringLookup.Get(826);
                // The label goes in before the switch, so every row gets one even when its control
                // type matches no case.
                myDiv.Controls.Add(myLabel);
                // The stored integer is cast straight to CFControlType. A value that matches no
                // case leaves the div holding only the label, and a DBNull or non-numeric value
                // makes Convert.ToInt32 throw.
                CFControlType ControlType = (CFControlType)Convert.ToInt32(field[
				StringTable.StringLookup.Get(848)]);
                switch (ControlType)
                {
                    // Plain text box, which the settings XML can switch to multi-line.
                    case CFControlType.SingleLine:
                        TextBox txtSingleLine = new TextBox();
                        // The settings column (key 878) is optional: empty text skips parsing,
                        // while non-empty text must be well-formed XML or XDocument.Parse throws.
                        if (!string.IsNullOrEmpty(field[
                            StringTable.StringLookup.Get(878)].ToString()))
                        {
                            XDocument xdItem = XDocument.Parse(field[
								StringTable.StringLookup.Get(878)].ToString());
                            // Multi-line mode comes from an element under the XML root (key 896).
                            // It applies only when that element exists and Convert.ToBoolean reads
                            // it as true; text other than a boolean spelling throws
                            // FormatException.
                            if (xdItem.Root.Element(
							StringTable.StringLookup.Get(896)) != null && Convert.ToBoolean(xdItem.Root.Element(
								StringTable.StringLookup.Get(896)).Value))
                            {
                                txtSingleLine.TextMode = TextBoxMode.MultiLine;
                            }
                        }
                        // Limits input to 300 characters in single-line mode; ASP.NET's TextBox
                        // does not apply MaxLength once TextMode is MultiLine.
                        txtSingleLine.MaxLength = 300;
                        // The text-based cases share input suffix key 932, so an input's ID
                        // depends only on the group ID and key-796 value, whichever text-based
                        // type the row has.
                        txtSingleLine.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        // DBNull becomes an empty box. This case sets the text on every request,
                        // not only on the first load as the Email, URL and Date cases do.
                        txtSingleLine.Text = field[
						StringTable.StringLookup.Get(954)]!= DBNull.Value ? field[
						StringTable.StringLookup.Get(954)].ToString() : "";
                        txtSingleLine.CssClass = 
						StringTable.StringLookup.Get(972);
                        // Recorded so the label pass can point this row's label at the text box.
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtSingleLine.ID));
                        myDiv.Controls.Add(txtSingleLine);
                        // Required flag (key 1000). A DBNull in that column makes
                        // Convert.ToBoolean throw InvalidCastException, so the column needs a
                        // value in every row that reaches this check.
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidator = new RequiredFieldValidator();
                            // Required-validator suffix key 1024; the Currency, Email, URL, phone,
                            // text-area, dropdown and radio cases use key 1612 for the same role.
                            reqfieldValidator.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1024);
                            // ControlToValidate takes the plain ID. This works because validator
                            // and box are siblings in the same div and so share a naming
                            // container.
                            reqfieldValidator.ControlToValidate = txtSingleLine.ID;
                            // Dynamic display takes up no layout space until validation fails.
                            reqfieldValidator.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidator.CssClass = 
							StringTable.StringLookup.Get(1054);
                            // The error text comes from the row (key 1084), not from the resource
                            // file, so each field definition supplies its own message.
                            reqfieldValidator.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            // Focus-on-error is set per field (key 1124), with the same DBNull
                            // caveat as the required flag.
                            reqfieldValidator.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            // Every validator built in this method joins the group under key 1172,
                            // so anything that validates that group checks all custom fields
                            // together.
                            reqfieldValidator.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidator);
                        }
                        break;
                    // Rich-text editor: ID suffix key 1214 and initial Value from key 1238, DBNull
                    // giving an empty value. No validator is attached, so the required flag is not
                    // read for this type.
                    case CFControlType.Editor:
                        DNNRichTextEditControl txtEditor = new DNNRichTextEditControl();
                        txtEditor.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(1214);
                        txtEditor.Value = field[
						StringTable.StringLookup.Get(1238)] != DBNull.Value ? field[
						StringTable.StringLookup.Get(1238)].ToString() : "";
                        txtEditor.CssClass = 
						StringTable.StringLookup.Get(1264);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtEditor.ID));
                        myDiv.Controls.Add(txtEditor);
                        break;
                    // Integer field: text box plus an optional required check and an integer type
                    // check.
                    case CFControlType.Number:
                        TextBox txtNumber = new TextBox();
                        txtNumber.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        // Initial text comes from key 1288, a column separate from the key-954
                        // text used by the other text cases; DBNull gives an empty box.
                        txtNumber.Text = field[
						StringTable.StringLookup.Get(1288)] != DBNull.Value ? field[
						StringTable.StringLookup.Get(1288)].ToString() : "";
                        txtNumber.CssClass = 
						StringTable.StringLookup.Get(1312);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtNumber.ID));
                        myDiv.Controls.Add(txtNumber);
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidator = new RequiredFieldValidator();
                            reqfieldValidator.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1024);
                            reqfieldValidator.ControlToValidate = txtNumber.ID;
                            reqfieldValidator.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidator.CssClass = 
							StringTable.StringLookup.Get(1054);
                            reqfieldValidator.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidator.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidator.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidator);
                        }
                        // A CompareValidator with DataTypeCheck passes when the box is empty, so
                        // emptiness is caught only by the optional required validator above.
                        CompareValidator compareValidatorInt = new CompareValidator();
                        // Suffix key 1346 is shared with the Decimal and Currency compare
                        // validators.
                        compareValidatorInt.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(1346);
                        compareValidatorInt.ControlToValidate = txtNumber.ID;
                        compareValidatorInt.Display = ValidatorDisplay.Dynamic;
                        // Integer plus DataTypeCheck: the entered text must parse as an integer,
                        // and no value comparison happens.
                        compareValidatorInt.Type = ValidationDataType.Integer;
                        compareValidatorInt.Operator = ValidationCompareOperator.DataTypeCheck;
                        compareValidatorInt.CssClass = 
						StringTable.StringLookup.Get(1054);
                        // Message from the control's resource file (ControlResxFile) under key
                        // 1374, while the required message comes from the row.
                        compareValidatorInt.ErrorMessage = Localization.GetString(
						StringTable.StringLookup.Get(1374), ControlResxFile);
                        compareValidatorInt.SetFocusOnError = Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1124)]);
                        compareValidatorInt.ValidationGroup = 
						StringTable.StringLookup.Get(1172);
                        myDiv.Controls.Add(compareValidatorInt);
                        break;
                    // Decimal field, shown and checked in the current culture.
                    case CFControlType.Decimal:
                        TextBox txtDecimal = new TextBox();
                        txtDecimal.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        txtDecimal.CssClass = 
						StringTable.StringLookup.Get(1436);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtDecimal.ID));
                        myDiv.Controls.Add(txtDecimal);
                        // The stored value (key 1470) is parsed with the invariant culture and
                        // written back in the current culture: stored "1234.5" shows as "1234.5"
                        // under en-US and "1234,5" under de-DE. NumberStyles.Any also accepts a
                        // sign, thousands separators, an exponent or a currency symbol in the
                        // stored text. DBNull or unparseable text yields an empty box.
                        if (field[
						StringTable.StringLookup.Get(1470)] != DBNull.Value)
                        {
                            decimal parsedValue = 0;
                            if (decimal.TryParse(field[
							StringTable.StringLookup.Get(1470)].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue))
                            {
                                txtDecimal.Text = parsedValue.ToString(CultureInfo.CurrentCulture);
                            }
                            else
                                txtDecimal.Text = "";
                        }
                        else
                            txtDecimal.Text = "";
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidator = new RequiredFieldValidator();
                            reqfieldValidator.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1024);
                            reqfieldValidator.ControlToValidate = txtDecimal.ID;
                            reqfieldValidator.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidator.CssClass = 
							StringTable.StringLookup.Get(1054);
                            reqfieldValidator.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidator.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidator.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidator);
                        }
                        // Type Double with DataTypeCheck accepts text that parses as a number in
                        // the page's current culture, matching the current-culture text written
                        // above; an empty box passes.
                        CompareValidator compareValidatorDouble = new CompareValidator();
                        compareValidatorDouble.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(1346);
                        compareValidatorDouble.ControlToValidate = txtDecimal.ID;
                        compareValidatorDouble.Display = ValidatorDisplay.Dynamic;
                        compareValidatorDouble.Type = ValidationDataType.Double;
                        compareValidatorDouble.Operator = ValidationCompareOperator.DataTypeCheck;
                        compareValidatorDouble.CssClass = 
						StringTable.StringLookup.Get(1054);
                        // Message from the resource file under key 1494.
                        compareValidatorDouble.ErrorMessage = Localization.GetString(
						StringTable.StringLookup.Get(1494), ControlResxFile);
                        compareValidatorDouble.SetFocusOnError = Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1124)]);
                        compareValidatorDouble.ValidationGroup = 
						StringTable.StringLookup.Get(1172);
                        myDiv.Controls.Add(compareValidatorDouble);
                        break;
                    // Currency field: same value handling as Decimal, plus a trailing literal and
                    // a currency type check.
                    case CFControlType.Currency:
                        TextBox txtCurrency = new TextBox();
                        txtCurrency.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        txtCurrency.CssClass = 
						StringTable.StringLookup.Get(1556);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtCurrency.ID));
                        // Same parse-and-format path and the same source column (key 1470) as the
                        // Decimal case.
                        if (field[
						StringTable.StringLookup.Get(1470)] != DBNull.Value)
                        {
                            decimal parsedValue = 0;
                            if (decimal.TryParse(field[
							StringTable.StringLookup.Get(1470)].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue))
                            {
                                txtCurrency.Text = parsedValue.ToString(CultureInfo.CurrentCulture);
                            }
                            else
                                txtCurrency.Text = "";
                        }
                        else
                            txtCurrency.Text = "";
                        field[
						StringTable.StringLookup.Get(1592)].ToString();
                        // Box first, then the literal, so the literal renders right after the
                        // input.
                        myDiv.Controls.Add(txtCurrency);
                        // Literal made of key 1606 followed by the row's key-1592 text;
                        // LiteralControl writes this text out as it is, without HTML encoding.
                        myDiv.Controls.Add(new LiteralControl(
						StringTable.StringLookup.Get(1606) + field[
					StringTable.StringLookup.Get(1592)].ToString()));
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidator = new RequiredFieldValidator();
                            // Required-validator suffix key 1612 here, unlike the key 1024 used by
                            // the single-line, Number and Decimal cases.
                            reqfieldValidator.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1612);
                            reqfieldValidator.ControlToValidate = txtCurrency.ID;
                            reqfieldValidator.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidator.CssClass = 
							StringTable.StringLookup.Get(1054);
                            reqfieldValidator.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidator.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidator.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidator);
                        }
                        CompareValidator compareValidatorCurrency = new CompareValidator();
                        compareValidatorCurrency.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(1346);
                        compareValidatorCurrency.ControlToValidate = txtCurrency.ID;
                        compareValidatorCurrency.Display = ValidatorDisplay.Dynamic;
                        // Currency type check in the current culture with DataTypeCheck; empty
                        // input passes.
                        compareValidatorCurrency.Type = ValidationDataType.Currency;
                        compareValidatorCurrency.CssClass = 
						StringTable.StringLookup.Get(1054);
                        compareValidatorCurrency.Operator = ValidationCompareOperator.DataTypeCheck;
                        // Message from the resource file under key 1634.
                        compareValidatorCurrency.ErrorMessage = Localization.GetString(
						StringTable.StringLookup.Get(1634), ControlResxFile);
                        compareValidatorCurrency.SetFocusOnError = Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1124)]);
                        compareValidatorCurrency.ValidationGroup = 
						StringTable.StringLookup.Get(1172);
                        myDiv.Controls.Add(compareValidatorCurrency);
                        break;
                    // E-mail field: text box, optional required check and a regular-expression
                    // format check.
                    case CFControlType.Email:
                        TextBox txtEmail = new TextBox();
                        txtEmail.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtEmail.ID));
                        // Text is filled from the row only on the first request; on postbacks this
                        // code leaves it empty, and any value has to come from posted data or view
                        // state.
                        if (!IsPostBack)
                        {
                            txtEmail.Text = field[
							StringTable.StringLookup.Get(954)] != DBNull.Value ? field[
							StringTable.StringLookup.Get(954)].ToString() : "";
                        }
                        myDiv.Controls.Add(txtEmail);
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidatorEmail = new RequiredFieldValidator();
                            // Required-validator suffix key 1612, the same as the URL, phone,
                            // text-area, dropdown and radio cases.
                            reqfieldValidatorEmail.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1612);
                            reqfieldValidatorEmail.ControlToValidate = txtEmail.ID;
                            reqfieldValidatorEmail.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidatorEmail.CssClass = 
							StringTable.StringLookup.Get(1054);
                            reqfieldValidatorEmail.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidatorEmail.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidatorEmail.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidatorEmail);
                        }
                        // Format check with the pattern under key 1730. A
                        // RegularExpressionValidator passes on empty input, so an empty address is
                        // rejected only when the required validator exists.
                        RegularExpressionValidator regularExpressionValidatorEmail = new RegularExpressionValidator();
                        regularExpressionValidatorEmail.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(1698);
                        regularExpressionValidatorEmail.ControlToValidate = txtEmail.ID;
                        regularExpressionValidatorEmail.Display = ValidatorDisplay.Dynamic;
                        regularExpressionValidatorEmail.ValidationExpression = 
						StringTable.StringLookup.Get(1730);
                        regularExpressionValidatorEmail.CssClass = 
						StringTable.StringLookup.Get(1054);
                        // Message from the resource file under key 1822.
                        regularExpressionValidatorEmail.ErrorMessage = Localization.GetString(
						StringTable.StringLookup.Get(1822), ControlResxFile);
                        // Focuses the box on error whatever the row's key-1124 setting says.
                        regularExpressionValidatorEmail.SetFocusOnError = true;
                        regularExpressionValidatorEmail.ValidationGroup = 
						StringTable.StringLookup.Get(1172);
                        myDiv.Controls.Add(regularExpressionValidatorEmail);
                        break;
                    // URL field, built like the e-mail field but with its own pattern and message.
                    case CFControlType.URL:
                        TextBox txtURL = new TextBox();
                        txtURL.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtURL.ID));
                        // As with e-mail, text comes from the row only on the first request.
                        if (!IsPostBack)
                        {
                            txtURL.Text = field[
							StringTable.StringLookup.Get(954)] != DBNull.Value ? field[
							StringTable.StringLookup.Get(954)].ToString() : "";
                        }
                        myDiv.Controls.Add(txtURL);
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidatorURL = new RequiredFieldValidator();
                            reqfieldValidatorURL.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1612);
                            reqfieldValidatorURL.ControlToValidate = txtURL.ID;
                            reqfieldValidatorURL.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidatorURL.CssClass = 
							StringTable.StringLookup.Get(1054);
                            reqfieldValidatorURL.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidatorURL.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidatorURL.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidatorURL);
                        }
                        // Suffix key 1866, pattern key 1894, resource message key 2368; empty
                        // input passes this check.
                        RegularExpressionValidator regularExpressionValidatorURL = new RegularExpressionValidator();
                        regularExpressionValidatorURL.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(1866);
                        regularExpressionValidatorURL.ControlToValidate = txtURL.ID;
                        regularExpressionValidatorURL.Display = ValidatorDisplay.Dynamic;
                        regularExpressionValidatorURL.ValidationExpression = 
						StringTable.StringLookup.Get(1894);
                        regularExpressionValidatorURL.CssClass = 
						StringTable.StringLookup.Get(1054);
                        regularExpressionValidatorURL.ErrorMessage = Localization.GetString(
						StringTable.StringLookup.Get(2368), ControlResxFile);
                        regularExpressionValidatorURL.SetFocusOnError = true;
                        regularExpressionValidatorURL.ValidationGroup = 
						StringTable.StringLookup.Get(1172);
                        myDiv.Controls.Add(regularExpressionValidatorURL);
                        break;
                    // Phone field: text set on every request, with an optional required check
                    // only. No format validator and no validator CssClass are set.
                    case CFControlType.PhoneNumber:
                        TextBox txtPhoneNumber = new TextBox();
                        txtPhoneNumber.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        txtPhoneNumber.Text = field[
						StringTable.StringLookup.Get(954)] != DBNull.Value ? field[
						StringTable.StringLookup.Get(954)].ToString() : "";
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtPhoneNumber.ID));
                        myDiv.Controls.Add(txtPhoneNumber);
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidatorPhoneNumber = new RequiredFieldValidator();
                            reqfieldValidatorPhoneNumber.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1612);
                            reqfieldValidatorPhoneNumber.ControlToValidate = txtPhoneNumber.ID;
                            reqfieldValidatorPhoneNumber.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidatorPhoneNumber.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidatorPhoneNumber.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidatorPhoneNumber.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidatorPhoneNumber);
                        }
                        break;
                    // Text area: always multi-line whatever the settings XML holds, with no
                    // MaxLength.
                    case CFControlType.TextArea:
                        TextBox txtMultiLine = new TextBox();
                        txtMultiLine.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(932);
                        // Same text column (key 954) and DBNull handling as the single-line case,
                        // set on every request.
                        txtMultiLine.Text = field[
						StringTable.StringLookup.Get(954)] != DBNull.Value ? field[
						StringTable.StringLookup.Get(954)].ToString() : "";
                        txtMultiLine.TextMode = TextBoxMode.MultiLine;
                        txtMultiLine.ValidationGroup = 
						StringTable.StringLookup.Get(1172);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtMultiLine.ID));
                        myDiv.Controls.Add(txtMultiLine);
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            // Required validator without a CssClass, unlike most other cases.
                            RequiredFieldValidator reqfieldValidatorMultiLine = new RequiredFieldValidator();
                            reqfieldValidatorMultiLine.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1612);
                            reqfieldValidatorMultiLine.ControlToValidate = txtMultiLine.ID;
                            reqfieldValidatorMultiLine.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidatorMultiLine.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidatorMultiLine.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidatorMultiLine.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidatorMultiLine);
                        }
                        break;
                    // Date field with an optional time box, both shown in portal time.
                    case CFControlType.Date:
                        TextBox txtDate = new TextBox();
                        // Date-box suffix key 2408, distinct from the shared text suffix 932.
                        txtDate.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(2408);
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, txtDate.ID));
                        // Stays null on postbacks and when the stored value does not parse, in
                        // which case the time box below is not pre-filled.
                        DateTime? dtDate = null;
                        if (!IsPostBack)
                        {
                            // The stored value (key 2440) is read only on the first request;
                            // DBNull gives an empty box, and an empty result skips the conversion.
                            txtDate.Text = field[
							StringTable.StringLookup.Get(2440)] != DBNull.Value ? field[
							StringTable.StringLookup.Get(2440)].ToString() : string.Empty;
                            if (!string.IsNullOrEmpty(txtDate.Text))
                            {
                                DateTime dtD;
                                // DateTime.TryParse uses the current culture. Unparseable text
                                // empties the box instead of throwing.
                                if (DateTime.TryParse(txtDate.Text, out dtD))
                                {
                                    // The parsed value goes through
                                    // DateTimeHelper.ConvertDateTimeFromUTC with PortalSettings
                                    // and GetDaylightSavingHours(). The box then shows only the
                                    // short date, while dtDate keeps the converted time of day for
                                    // the time box.
                                    dtDate = DateTimeHelper.ConvertDateTimeFromUTC(dtD, PortalSettings, GetDaylightSavingHours());
                                    txtDate.Text = dtDate.Value.ToShortDateString();
                                }
                                else
                                    txtDate.Text = string.Empty;
                            }
                        }
                        txtDate.CssClass = 
						StringTable.StringLookup.Get(2460);
                        // Two inline style entries from lookup keys 2502/2524 and 2536/2550; the
                        // time box repeats the first and sets its own value for the second.
                        txtDate.Style.Add(
						StringTable.StringLookup.Get(2502), 
						StringTable.StringLookup.Get(2524));
                        txtDate.Style.Add(
						StringTable.StringLookup.Get(2536), 
						StringTable.StringLookup.Get(2550));
                        myDiv.Controls.Add(txtDate);
                        // Also registered in the class-level dynamicControls list; in this method
                        // only date boxes are added there.
                        dynamicControls.Add(txtDate);
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            RequiredFieldValidator reqfieldValidatorDate = new RequiredFieldValidator();
                            // Required-validator suffix key 2562, separate from the suffixes used
                            // for the other types; it covers the date box only.
                            reqfieldValidatorDate.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(2562);
                            reqfieldValidatorDate.ControlToValidate = txtDate.ID;
                            reqfieldValidatorDate.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidatorDate.CssClass = 
							StringTable.StringLookup.Get(1054);
                            reqfieldValidatorDate.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidatorDate.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidatorDate.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidatorDate);
                        }
                        // The settings XML is parsed again here, independently of the single-line
                        // case. An element under key 2594 that reads true adds a separate time
                        // box; malformed XML or a non-boolean value throws as described above.
                        if (!string.IsNullOrEmpty(field[
                            StringTable.StringLookup.Get(878)].ToString()))
                        {
                            XDocument xdItem = XDocument.Parse(field[
								StringTable.StringLookup.Get(878)].ToString());
                            if (xdItem.Root.Element(
							StringTable.StringLookup.Get(2594)) != null && Convert.ToBoolean(xdItem.Root.Element(
								StringTable.StringLookup.Get(2594)).Value))
                            {
                                TextBox txtTime = new TextBox();
                                // Time-box suffix key 2614. It takes two attributes that share
                                // value key 2660, the date box's CSS class and three inline style
                                // entries.
                                txtTime.ID = _TemplateGroupID 
								+ 
								StringTable.StringLookup.Get(790) 
								+ 
								field[
								StringTable.StringLookup.Get(796)].ToString()
								+ 
								StringTable.StringLookup.Get(2614);
                                txtTime.Attributes.Add(
								StringTable.StringLookup.Get(2646), 
								StringTable.StringLookup.Get(2660));
                                txtTime.Attributes.Add(
								StringTable.StringLookup.Get(2672), 
								StringTable.StringLookup.Get(2660));
                                txtTime.CssClass = 
								StringTable.StringLookup.Get(2460);
                                txtTime.Style.Add(
								StringTable.StringLookup.Get(2502), 
								StringTable.StringLookup.Get(2524));
                                txtTime.Style.Add(
								StringTable.StringLookup.Get(2536), 
								StringTable.StringLookup.Get(2696));
                                txtTime.Style.Add(
								StringTable.StringLookup.Get(2708), 
								StringTable.StringLookup.Get(2734));
                                // Pre-filled only from the first-request conversion. Minutes with
                                // one digit are joined with key 2744, two-digit minutes with key
                                // 2752: 09:05 gives "9" + key 2744 + "5", and 14:30 gives "14" +
                                // key 2752 + "30". Hours are never zero-padded.
                                if (dtDate.HasValue)
                                {
                                    // The length test is true exactly for minutes 0 to 9.
                                    if (dtDate.Value.Minute.ToString().Length == 1)
                                        txtTime.Text = dtDate.Value.Hour + 
									StringTable.StringLookup.Get(2744) + dtDate.Value.Minute;
                                    else
                                        txtTime.Text = dtDate.Value.Hour + 
									StringTable.StringLookup.Get(2752) + dtDate.Value.Minute;
                                }
                                myDiv.Controls.Add(txtTime);
                                // Format check on the time box with pattern key 2796. Empty input
                                // passes and no required validator is added for the time, so the
                                // time stays optional even when the date is required.
                                RegularExpressionValidator regularExpressionValidatorTime = new RegularExpressionValidator();
                                regularExpressionValidatorTime.ID = _TemplateGroupID 
								+ 
								StringTable.StringLookup.Get(790) 
								+ 
								field[
								StringTable.StringLookup.Get(796)].ToString()
								+ 
								StringTable.StringLookup.Get(2758);
                                regularExpressionValidatorTime.ControlToValidate = txtTime.ID;
                                regularExpressionValidatorTime.Display = ValidatorDisplay.Dynamic;
                                regularExpressionValidatorTime.ValidationExpression = 
								StringTable.StringLookup.Get(2796);
                                regularExpressionValidatorTime.CssClass = 
								StringTable.StringLookup.Get(1054);
                                // The message is the lookup text itself and is not read from
                                // ControlResxFile.
                                regularExpressionValidatorTime.ErrorMessage = 
								StringTable.StringLookup.Get(2866);
                                regularExpressionValidatorTime.SetFocusOnError = true;
                                regularExpressionValidatorTime.ValidationGroup = 
								StringTable.StringLookup.Get(1172);
                                myDiv.Controls.Add(regularExpressionValidatorTime);
                            }
                        }
                        break;
                    // Check box: suffix key 2880, no validators.
                    case CFControlType.CheckBox:
                        CheckBox chkCheckBox = new CheckBox();
                        chkCheckBox.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(2880);
                        // DBNull leaves it unchecked; any other value must convert to bool or
                        // Convert.ToBoolean throws. The required flag is not read for this type.
                        chkCheckBox.Checked = field[
						StringTable.StringLookup.Get(2900)] != DBNull.Value ? Convert.ToBoolean(field[
						StringTable.StringLookup.Get(2900)]) : false;
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, chkCheckBox.ID));
                        myDiv.Controls.Add(chkCheckBox);
                        break;
                    // Dropdown: may drive other lists, be driven by one, or both, and is refilled
                    // on every request.
                    case CFControlType.DropDownList:
                        DropDownList ddl = new DropDownList();
                        // Dropdown suffix key 2918; the hidden-field match on postback uses a
                        // different suffix key (3402) built from the same stem.
                        ddl.ID = _TemplateGroupID 
						+ 
						StringTable.StringLookup.Get(790) 
						+ 
						field[
						StringTable.StringLookup.Get(796)].ToString()
						+ 
						StringTable.StringLookup.Get(2918);
                        // The first item has value key 3022. Its text is the row's own key-2998
                        // text (the column the label pass also uses for label text) when flag key
                        // 2940 is true, and otherwise the resource text under key 2962. The
                        // required validator uses key 3022 as InitialValue, so leaving this item
                        // selected fails the check.
                        ddl.Items.Add(new ListItem(Convert.ToBoolean(field[
                            StringTable.StringLookup.Get(2940)]) ? field[
                        StringTable.StringLookup.Get(2998)].ToString() : Localization.GetString(
                        StringTable.StringLookup.Get(2962), ControlResxFile), 
						StringTable.StringLookup.Get(3022)));
                        labelledControls.Add(new ArticleTitleSource(myLabel.ID, ddl.ID));
                        // Trigger flag (key 3030) is kept only if some row of the same table
                        // matches the filter built from keys 3050, 3088 and 3180 around this row's
                        // key-796 value. With no match, the in-memory row gets lookup 3190 in that
                        // column, which is what ddlTriggersOthers reads below.
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(3030)]))
                        {
                            DataTable dt = customFieldsData.Tables[0];
                            // DataTable.Select throws on a malformed filter expression, so the
                            // key-796 value must fit the expression built around it.
                            if (dt.Select(
							StringTable.StringLookup.Get(3050)
							+ field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(3088)
							+ field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(3180)).Length == 0)
                            {
                                field[
								StringTable.StringLookup.Get(3030)] = 
							StringTable.StringLookup.Get(3190);
                            }
                        }
                        // Triggered flag (key 3204): the row's key-3224 text is split on the
                        // characters of key 3248, and each value is wrapped with keys 3254 and
                        // 3290 into one Select filter.
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(3204)]))
                        {
                            string[] splitValues = field[
							StringTable.StringLookup.Get(3224)].ToString().Split(
							StringTable.StringLookup.Get(3248).ToCharArray(), 
							StringSplitOptions.RemoveEmptyEntries);
                            // No values after splitting also resets the flag in memory, through
                            // the else branch below.
                            if (splitValues.Length > 0)
                            {
                                string sQuery = string.Empty;
                                foreach (string item in splitValues)
                                {
                                    sQuery = sQuery + 
									StringTable.StringLookup.Get(3254) + item + 
									StringTable.StringLookup.Get(3290);
                                }
                                // Drops the last four characters before the filter runs. With
                                // values "3" and "8" the string is key 3254 + "3" + key 3290 + key
                                // 3254 + "8" + key 3290, and only its final four characters are
                                // removed.
                                sQuery = 
								sQuery.Remove(sQuery.Length - 
								4, 4);
                                // No matching row resets the triggered flag in memory to lookup
                                // 3190.
                                if (customFieldsData.Tables[0].Select(sQuery).Length == 0)
                                {
                                    field[
									StringTable.StringLookup.Get(
									3204)] = 
								StringTable.StringLookup.Get(3190);
                                }
                                else if (splitValues.Length == 1)
                                {
                                    Convert.ToInt32(splitValues[0]);
                                }
                            }
                            else
                            {
                                field[
								StringTable.StringLookup.Get(3204)] = StringTable.StringLookup.Get(3190);
                            }
                        }
                        // Both flags are read only after the checks above, so any reset made there
                        // already applies.
                        bool ddlTriggersOthers = Convert.ToBoolean(field[
						StringTable.StringLookup.Get(3030)]);
                        bool ddlIsTriggered = Convert.ToBoolean(field[
						StringTable.StringLookup.Get(3204)]);
                        // First request: no parent selection exists yet.
                        if (!IsPostBack)
                        {
                            // A list driven by another starts disabled and holds only
                            // placeholder-style items, because its choices are loaded from a
                            // parent selection that arrives on a later postback.
                            if (ddlIsTriggered)
                            {
                                ddl.Enabled = false;
                                if (Convert.ToBoolean(field[
								StringTable.StringLookup.Get(2940)]))
                                {
                                    ddl.Items.Add(new ListItem(field[
									StringTable.StringLookup.Get(2998)].ToString(), 
									StringTable.StringLookup.Get(3022)));
                                }
                                else
                                {
                                    ddl.Items.Add(new ListItem(Localization.GetString(
									StringTable.StringLookup.Get(
									2962), ControlResxFile), StringTable.StringLookup.Get(3022)));
                                }
                            }
                            else
                            {
                                // Full, unfiltered element list for this field in the current
                                // locale.
                                List<CFMultiElementInfo> dropdownlistvalues_add = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValue(
                                    0, Convert.ToInt32(field[
									StringTable.StringLookup.Get(796)]), GetCurrentLocale());
                                if (dropdownlistvalues_add.Any())
                                {
                                    foreach (CFMultiElementInfo item in dropdownlistvalues_add)
                                    {
                                        ddl.Items.Add(new ListItem(item.Text, item.FieldElementID.ToString()));
                                    }
                                    // A list that drives others: AutoPostBack posts on change,
                                    // DdlSelectedIndexChangedCF handles it, and the attribute
                                    // under key 3302 gets a value built from keys 3322 and 3394
                                    // around the key-796 value. isCustomFieldsPostBack records
                                    // that such a list exists.
                                    if (ddlTriggersOthers)
                                    {
                                        ddl.AutoPostBack = true;
                                        ddl.SelectedIndexChanged += DdlSelectedIndexChangedCF;
                                        ddl.Attributes.Add(
										StringTable.StringLookup.Get(3302), 
										StringTable.StringLookup.Get(3322) + field[
										StringTable.StringLookup.Get(796)].ToString() 
										+ 
										StringTable.StringLookup.Get(3394));
                                        isCustomFieldsPostBack = true;
                                    }
                                }
                                else
                                {
                                    // No elements: the list is disabled and given a second item
                                    // with the same text rule and value key 3022.
                                    ddl.Enabled = false;
                                    if (Convert.ToBoolean(field[
									StringTable.StringLookup.Get(2940)]))
                                    {
                                        ddl.Items.Add(new ListItem(field[
										StringTable.StringLookup.Get(2998)].ToString(), 
										StringTable.StringLookup.Get(3022)));
                                    }
                                    else
                                    {
                                        ddl.Items.Add(new ListItem(Localization.GetString(
										StringTable.StringLookup.Get(
										2962), ControlResxFile), StringTable.StringLookup.Get(3022)));
                                    }
                                }
                            }
                        }
                        else if (ddlIsTriggered)
                        {
                            // Postback for a driven list. hfCFLastTriggerdByList in the posted
                            // form names what last triggered a change; if the field is missing,
                            // the list keeps only its first item and stays enabled.
                            if (Request.Form[hfCFLastTriggerdByList.UniqueID] != null)
                            {
                                string lastTriggeredBy = Request.Form[hfCFLastTriggerdByList.UniqueID].ToString();
                                // Acts only when the posted value contains this list's own stem
                                // (group ID, key 790, key-796 value, key 3402); otherwise the list
                                // is disabled as described below.
                                if (lastTriggeredBy.Contains(_TemplateGroupID + 
								StringTable.StringLookup.Get(790) + field[
							StringTable.StringLookup.Get(796)].ToString() 
							+ StringTable.StringLookup.Get(3402)))
                                {
                                    int parentElementID = 0;
                                    // Splits on the characters of key 3412, keeps the parts
                                    // containing key 3418 and takes the last one. That part is
                                    // split on key 3418 and used only if it yields exactly two
                                    // pieces. If the pieces are "a" and "17", parentElementID
                                    // becomes 17; a non-numeric second piece leaves 0, because
                                    // int.TryParse writes 0 on failure.
                                    string[] idParts = lastTriggeredBy.Split(
									StringTable.StringLookup.Get(3412).ToCharArray(), 
									StringSplitOptions.RemoveEmptyEntries);
                                    string[] selectedParts = Array.FindAll(idParts, 
                                        (string part) => part.Contains(
									StringTable.StringLookup.Get(3418)));
                                    if (selectedParts.Length > 0)
                                    {
                                        string[] parts = selectedParts[selectedParts.Length - 1].Split(
										StringTable.StringLookup.Get(3418).ToCharArray(), 
										StringSplitOptions.RemoveEmptyEntries);
                                        if (parts.Length == 2)
                                        {
                                            int.TryParse(parts[1], out parentElementID);
                                        }
                                    }
                                    // 0 means no usable parent, so the list is disabled.
                                    if (parentElementID != 0)
                                    {
                                        // Only elements under the chosen parent are loaded; an
                                        // empty result disables the list.
                                        List<CFMultiElementInfo> dropdownlistvalues = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementID(
                                            0, Convert.ToInt32(field[
											StringTable.StringLookup.Get(796)]), GetCurrentLocale(), 
										parentElementID);
                                        if (dropdownlistvalues.Count > 0)
                                        {
                                            foreach (CFMultiElementInfo item2 in dropdownlistvalues)
                                            {
                                                ddl.Items.Add(new ListItem(item2.Text, item2.FieldElementID.ToString()));
                                            }
                                            if (ddlTriggersOthers)
                                            {
                                                ddl.AutoPostBack = true;
                                                ddl.SelectedIndexChanged += DdlSelectedIndexChangedCF;
                                                ddl.Attributes.Add(
												StringTable.StringLookup.Get(3302), 
												StringTable.StringLookup.Get(3322) + field[
												StringTable.StringLookup.Get(796)].ToString() 
												+ StringTable.StringLookup.Get(3394));
                                                isCustomFieldsPostBack = true;
                                            }
                                        }
                                        else
                                        {
                                            ddl.Enabled = false;
                                            if (Convert.ToBoolean(field[
											StringTable.StringLookup.Get(2940)]))
                                            {
                                                ddl.Items.Add(new ListItem(field[
												StringTable.StringLookup.Get(2998)].ToString(), 
												StringTable.StringLookup.Get(3022)));
                                            }
                                            else
                                            {
                                                ddl.Items.Add(new ListItem(Localization.GetString(
												StringTable.StringLookup.Get(
												2962), ControlResxFile), 
											StringTable.StringLookup.Get(3022)));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ddl.Enabled = false;
                                        if (Convert.ToBoolean(field[
										StringTable.StringLookup.Get(2940)]))
                                        {
                                            ddl.Items.Add(new ListItem(field[
											StringTable.StringLookup.Get(2998)].ToString(), 
											StringTable.StringLookup.Get(3022)));
                                        }
                                        else
                                        {
                                            ddl.Items.Add(new ListItem(Localization.GetString(
											StringTable.StringLookup.Get(
											2962), ControlResxFile), StringTable.StringLookup.Get(3022)));
                                        }
                                    }
                                }
                                else
                                {
                                    ddl.Enabled = false;
                                    if (Convert.ToBoolean(field[
									StringTable.StringLookup.Get(2940)]))
                                    {
                                        ddl.Items.Add(new ListItem(field[
										StringTable.StringLookup.Get(2998)].ToString(), 
										StringTable.StringLookup.Get(3022)));
                                    }
                                    else
                                    {
                                        ddl.Items.Add(new ListItem(Localization.GetString(
										StringTable.StringLookup.Get(
										2962), ControlResxFile), StringTable.StringLookup.Get(3022)));
                                    }
                                }
                            }
                            // Rewired on every postback of a driven list, whichever branch ran.
                            // Removing the handler before adding it keeps a single subscription
                            // when the branch above has already attached it.
                            if (ddlTriggersOthers)
                            {
                                ddl.AutoPostBack = true;
                                ddl.SelectedIndexChanged -= DdlSelectedIndexChangedCF;
                                ddl.SelectedIndexChanged += DdlSelectedIndexChangedCF;
                                ddl.Attributes.Add(
								StringTable.StringLookup.Get(3302), 
								StringTable.StringLookup.Get(3322) + field[
								StringTable.StringLookup.Get(796)].ToString() 
								+ StringTable.StringLookup.Get(3394));
                                isCustomFieldsPostBack = true;
                            }
                        }
                        else
                        {
                            // Postback for a list not driven by another: the full list is reloaded
                            // exactly as on the first load, because the control and its items are
                            // recreated on every request.
                            List<CFMultiElementInfo> dropdownlistvalues2 = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValue(
                                0, Convert.ToInt32(field[
								StringTable.StringLookup.Get(796)]), GetCurrentLocale());
                            if (dropdownlistvalues2.Any())
                            {
                                foreach (CFMultiElementInfo item3 in dropdownlistvalues2)
                                {
                                    ddl.Items.Add(new ListItem(item3.Text, item3.FieldElementID.ToString()));
                                }
                                if (ddlTriggersOthers)
                                {
                                    ddl.AutoPostBack = true;
                                    ddl.SelectedIndexChanged += DdlSelectedIndexChangedCF;
                                    ddl.Attributes.Add(
									StringTable.StringLookup.Get(3302), 
									StringTable.StringLookup.Get(3322) + field[
									StringTable.StringLookup.Get(796)].ToString() + 
									StringTable.StringLookup.Get(3394));
                                    isCustomFieldsPostBack = true;
                                }
                            }
                            else
                            {
                                ddl.Enabled = false;
                                if (Convert.ToBoolean(field[
								StringTable.StringLookup.Get(2940)]))
                                {
                                    ddl.Items.Add(new ListItem(field[
									StringTable.StringLookup.Get(2998)].ToString(), 
									StringTable.StringLookup.Get(3022)));
                                }
                                else
                                {
                                    ddl.Items.Add(new ListItem(Localization.GetString(
									StringTable.StringLookup.Get(2962), ControlResxFile), 
									StringTable.StringLookup.Get(3022)));
                                }
                            }
                        }
                        // Added after its items are settled and before its validator.
                        myDiv.Controls.Add(ddl);
                        if (Convert.ToBoolean(field[
						StringTable.StringLookup.Get(1000)]))
                        {
                            // Required check for the list; InitialValue key 3022 makes the first
                            // item count as no selection.
                            RequiredFieldValidator reqfieldValidatorDDL = new RequiredFieldValidator();
                            reqfieldValidatorDDL.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(1612);
                            reqfieldValidatorDDL.ControlToValidate = ddl.ID;
                            reqfieldValidatorDDL.InitialValue = 
							StringTable.StringLookup.Get(3022);
                            reqfieldValidatorDDL.CssClass = 
							StringTable.StringLookup.Get(1054);
                            reqfieldValidatorDDL.Display = ValidatorDisplay.Dynamic;
                            reqfieldValidatorDDL.ErrorMessage = field[
							StringTable.StringLookup.Get(1084)].ToString();
                            reqfieldValidatorDDL.SetFocusOnError = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(1124)]);
                            reqfieldValidatorDDL.ValidationGroup = 
							StringTable.StringLookup.Get(1172);
                            myDiv.Controls.Add(reqfieldValidatorDDL);
                        }
                        break;
                    case CFControlType.RadioButtonList:
                        {
                            // Choices come from GetMultiControlsElementsLoc for the key-796 value
                            // and current locale. With no choices, only the literal under key 3446
                            // is shown, and no list, validator or label pair is created.
                            List<CFMultiElementInfo> cfMultiElementInfo = CustomFieldsDB.GetMultiControlsElementsLoc(
                                Convert.ToInt32(field[
								StringTable.StringLookup.Get(796)]), GetCurrentLocale());
                            if (cfMultiElementInfo.Count > 0)
                            {
                                RadioButtonList rbtnRadioButtonList = new RadioButtonList();
                                rbtnRadioButtonList.ID = _TemplateGroupID 
								+ 
								StringTable.StringLookup.Get(790) 
								+ 
								field[
								StringTable.StringLookup.Get(796)].ToString()
								+ 
								StringTable.StringLookup.Get(3424);
                                // Two columns filled left to right in a table: five choices give
                                // three rows, the last holding one item.
                                rbtnRadioButtonList.RepeatDirection = RepeatDirection.Horizontal;
                                rbtnRadioButtonList.RepeatLayout = RepeatLayout.Table;
                                rbtnRadioButtonList.RepeatColumns = 2;
                                labelledControls.Add(new ArticleTitleSource(myLabel.ID, rbtnRadioButtonList.ID));
                                foreach (CFMultiElementInfo item4 in cfMultiElementInfo)
                                {
                                    rbtnRadioButtonList.Items.Add(new ListItem(item4.Text, item4.FieldElementID.ToString()));
                                }
                                myDiv.Controls.Add(rbtnRadioButtonList);
                                // No item is preselected, so the required check fails until the
                                // user picks one.
                                if (Convert.ToBoolean(field[
								StringTable.StringLookup.Get(1000)]))
                                {
                                    RequiredFieldValidator reqfieldValidatorRBTN = new RequiredFieldValidator();
                                    reqfieldValidatorRBTN.ID = _TemplateGroupID 
									+ 
									StringTable.StringLookup.Get(790) 
									+ 
									field[
									StringTable.StringLookup.Get(796)].ToString()
									+ 
									StringTable.StringLookup.Get(1612);
                                    reqfieldValidatorRBTN.ControlToValidate = rbtnRadioButtonList.ID;
                                    reqfieldValidatorRBTN.Display = ValidatorDisplay.Dynamic;
                                    reqfieldValidatorRBTN.CssClass = 
									StringTable.StringLookup.Get(1054);
                                    reqfieldValidatorRBTN.ErrorMessage = field[
									StringTable.StringLookup.Get(1084)].ToString();
                                    reqfieldValidatorRBTN.SetFocusOnError = Convert.ToBoolean(field[
									StringTable.StringLookup.Get(1124)]);
                                    reqfieldValidatorRBTN.ValidationGroup = 
									StringTable.StringLookup.Get(1172);
                                    myDiv.Controls.Add(reqfieldValidatorRBTN);
                                }
                            }
                            else
                            {
                                myDiv.Controls.Add(new LiteralControl(
								StringTable.StringLookup.Get(3446)));
                            }
                            break;
                        }
                    case CFControlType.ListBox:
                        {
                            // Same choice source and empty-case literal as the radio list.
                            List<CFMultiElementInfo> cfMultiElementInfo2 = CustomFieldsDB.GetMultiControlsElementsLoc(
                                Convert.ToInt32(field[
								StringTable.StringLookup.Get(796)]), GetCurrentLocale());
                            if (cfMultiElementInfo2.Count > 0)
                            {
                                ListBox lstListBox = new ListBox();
                                lstListBox.ID = _TemplateGroupID 
								+ 
								StringTable.StringLookup.Get(790) 
								+ 
								field[
								StringTable.StringLookup.Get(796)].ToString()
								+ 
								StringTable.StringLookup.Get(3494);
                                // Single selection only. The required flag is not read, so no
                                // validator is attached.
                                lstListBox.SelectionMode = ListSelectionMode.Single;
                                labelledControls.Add(new ArticleTitleSource(myLabel.ID, lstListBox.ID));
                                foreach (CFMultiElementInfo item5 in cfMultiElementInfo2)
                                {
                                    lstListBox.Items.Add(new ListItem(item5.Text, item5.FieldElementID.ToString()));
                                }
                                myDiv.Controls.Add(lstListBox);
                            }
                            else
                            {
                                myDiv.Controls.Add(new LiteralControl(
								StringTable.StringLookup.Get(3446)));
                            }
                            break;
                        }
                    case CFControlType.CheckBoxList:
                        {
                            // Becomes true only when items were loaded from the database; it
                            // decides whether the wrapper div gets the style set further down.
                            bool done = false;
                            CheckBoxList cblCheckBoxList = new CheckBoxList();
                            // Check-box-list suffix key 3516, with the same two-column horizontal
                            // table layout as the radio list.
                            cblCheckBoxList.ID = _TemplateGroupID 
							+ 
							StringTable.StringLookup.Get(790) 
							+ 
							field[
							StringTable.StringLookup.Get(796)].ToString()
							+ 
							StringTable.StringLookup.Get(3516);
                            cblCheckBoxList.RepeatDirection = RepeatDirection.Horizontal;
                            cblCheckBoxList.RepeatLayout = RepeatLayout.Table;
                            cblCheckBoxList.RepeatColumns = 2;
                            labelledControls.Add(new ArticleTitleSource(myLabel.ID, cblCheckBoxList.ID));
                            // Same trigger-flag check and in-memory reset as the dropdown, using
                            // the same filter pieces.
                            if (Convert.ToBoolean(field[
							StringTable.StringLookup.Get(3030)]))
                            {
                                DataTable dt2 = customFieldsData.Tables[0];
                                DataRow[] childRows = dt2.Select(
								StringTable.StringLookup.Get(3050)
								+ field[
								StringTable.StringLookup.Get(796)].ToString()
								+ 
								StringTable.StringLookup.Get(3088)
								+ field[
								StringTable.StringLookup.Get(796)].ToString()
								+ 
								StringTable.StringLookup.Get(3180));
                                if (childRows.Length == 0)
                                {
                                    field[
									StringTable.StringLookup.Get(3030)] = 
								StringTable.StringLookup.Get(3190);
                                }
                            }
                            // Same triggered-flag check and reset as the dropdown, including the
                            // four-character trim.
                            if (Convert.ToBoolean(field[
							StringTable.StringLookup.Get(3204)]))
                            {
                                string[] splitValues2 = field[
								StringTable.StringLookup.Get(3224)].ToString().Split(
								StringTable.StringLookup.Get(3248).ToCharArray(), 
								StringSplitOptions.RemoveEmptyEntries);
                                if (splitValues2.Length > 0)
                                {
                                    string sQuery2 = string.Empty;
                                    foreach (string item6 in splitValues2)
                                    {
                                        sQuery2 = sQuery2 + 
										StringTable.StringLookup.Get(3254) + item6 
										+ StringTable.StringLookup.Get(3290);
                                    }
                                    sQuery2 = 
									sQuery2.Remove(sQuery2.Length - 
									4, 4);
                                    DataRow[] parentRows = customFieldsData.Tables[0].Select(sQuery2);
                                    if (parentRows.Length == 0)
                                    {
                                        field[
										StringTable.StringLookup.Get(
										3204)] = 
									StringTable.StringLookup.Get(3190);
                                    }
                                    else if (splitValues2.Length == 1)
                                    {
                                        Convert.ToInt32(splitValues2[0]);
                                    }
                                }
                                else
                                {
                                    field[
									StringTable.StringLookup.Get(3204)] = StringTable.StringLookup.Get(3190);
                                }
                            }
                            bool cblTriggersOthers = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(3030)]);
                            bool cblIsTriggered = Convert.ToBoolean(field[
							StringTable.StringLookup.Get(3204)]);
                            // First load: only lists not driven by another are filled; a driven
                            // list stays empty, so done stays false.
                            if (!IsPostBack)
                            {
                                if (!cblIsTriggered)
                                {
                                    List<CFMultiElementInfo> cblvalues_add_a = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValues(
                                        0, Convert.ToInt32(field[
										StringTable.StringLookup.Get(796)]), GetCurrentLocale());
                                    if (cblvalues_add_a.Any())
                                    {
                                        int i = 0;
                                        foreach (CFMultiElementInfo item7 in cblvalues_add_a)
                                        {
                                            ListItem li = new ListItem();
                                            // Item text is wrapped with keys 3538 and 3554, and
                                            // each item gets the attribute key 3574 set to key
                                            // 3588. ListItem attributes are not saved in view
                                            // state, so they exist only on requests that add them
                                            // here.
                                            li.Text = 
											StringTable.StringLookup.Get(3538) + item7.Text + 
											StringTable.StringLookup.Get(3554);
                                            li.Value = item7.FieldElementID.ToString();
                                            li.Attributes.Add(
											StringTable.StringLookup.Get(3574), 
											StringTable.StringLookup.Get(3588));
                                            cblCheckBoxList.Items.Add(li);
                                            i++;
                                        }
                                        if (cblTriggersOthers)
                                        {
                                            cblCheckBoxList.AutoPostBack = true;
                                            // Handler CblSelectedIndexChangedCF, and an attribute
                                            // under key 3302 built from keys 3620 and 3394.
                                            // isCheckBoxListPostBack records that a driving
                                            // check-box list exists.
                                            cblCheckBoxList.SelectedIndexChanged += CblSelectedIndexChangedCF;
                                            cblCheckBoxList.Attributes.Add(
											StringTable.StringLookup.Get(3302), 
											StringTable.StringLookup.Get(3620) + field[
											StringTable.StringLookup.Get(796)].ToString() 
											+ StringTable.StringLookup.Get(3394));
                                            isCheckBoxListPostBack = true;
                                        }
                                        done = true;
                                    }
                                }
                            }
                            else if (cblIsTriggered)
                            {
                                // Postback for a driven check-box list, reading the same hidden
                                // field and matching the same stem suffix as the dropdown.
                                if (Request.Form[hfCFLastTriggerdByList.UniqueID] != null)
                                {
                                    string lastTriggeredBy = Request.Form[hfCFLastTriggerdByList.UniqueID].ToString();
                                    if (lastTriggeredBy.Contains(_TemplateGroupID 
									+ StringTable.StringLookup.Get(790) + field[
								StringTable.StringLookup.Get(796)].ToString() + 
							StringTable.StringLookup.Get(3402)))
                                    {
                                        int parentElementID = 0;
                                        string parentElementIDs = string.Empty;
                                        string[] idParts = lastTriggeredBy.Split(
										StringTable.StringLookup.Get(3412).ToCharArray(), 
										StringSplitOptions.RemoveEmptyEntries);
                                        string[] selectedParts = Array.FindAll(idParts, 
                                            (string part) => part.Contains(
										StringTable.StringLookup.Get(3418)));
                                        if (selectedParts.Length > 0)
                                        {
                                            string[] parts = selectedParts[selectedParts.Length - 1].Split(
											StringTable.StringLookup.Get(3418).ToCharArray(), 
											StringSplitOptions.RemoveEmptyEntries);
                                            if (parts.Length == 2)
                                            {
                                                // Unlike the dropdown, the second piece may hold
                                                // several IDs. It is split on the characters of key
                                                // 3248 and each integer is rejoined with key 3248
                                                // after it: pieces "4", "x" and "9" give "4" +
                                                // separator + "9" + separator, with "x" dropped.
                                                string[] ids = parts[1].Split(
												StringTable.StringLookup.Get(3248).ToCharArray(), 
												StringSplitOptions.RemoveEmptyEntries);
                                                foreach (string val in ids)
                                                {
                                                    if (int.TryParse(val, out parentElementID))
                                                    {
                                                        parentElementIDs = parentElementIDs + parentElementID.ToString() + 
														StringTable.StringLookup.Get(3248);
                                                    }
                                                }
                                            }
                                        }
                                        // No parseable ID leaves the string empty, so nothing is
                                        // loaded and done stays false.
                                        if (parentElementIDs.Length > 0)
                                        {
                                            // Elements under any of the chosen parents, with the
                                            // same item text wrapping and attribute as the
                                            // first-load path.
                                            List<CFMultiElementInfo> cblvalues_addCompleteList = 
											CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(
                                                0, Convert.ToInt32(field[
												StringTable.StringLookup.Get(796)]), 
											GetCurrentLocale(), parentElementIDs);
                                            if (cblvalues_addCompleteList.Any())
                                            {
                                                foreach (CFMultiElementInfo item8 in cblvalues_addCompleteList)
                                                {
                                                    ListItem li2 = new ListItem();
                                                    li2.Text = 
													StringTable.StringLookup.Get(3538) + item8.Text + 
													StringTable.StringLookup.Get(3554);
                                                    li2.Value = item8.FieldElementID.ToString();
                                                    li2.Attributes.Add(
													StringTable.StringLookup.Get(3574), 
													StringTable.StringLookup.Get(3588));
                                                    cblCheckBoxList.Items.Add(li2);
                                                }
                                                if (cblTriggersOthers)
                                                {
                                                    cblCheckBoxList.AutoPostBack = true;
                                                    cblCheckBoxList.SelectedIndexChanged += 
												CblSelectedIndexChangedCF;
                                                    cblCheckBoxList.Attributes.Add(
													StringTable.StringLookup.Get(3302), 
													StringTable.StringLookup.Get(3620) + field[
													StringTable.StringLookup.Get(796)].ToString()
													+ StringTable.StringLookup.Get(3394));
                                                    isCheckBoxListPostBack = true;
                                                }
                                                done = true;
                                            }
                                        }
                                    }
                                }
                                // Rewired on every postback of a driving list whether or not items
                                // were loaded; removing first keeps a single subscription.
                                if (cblTriggersOthers)
                                {
                                    cblCheckBoxList.AutoPostBack = true;
                                    cblCheckBoxList.SelectedIndexChanged -= CblSelectedIndexChangedCF;
                                    cblCheckBoxList.SelectedIndexChanged += CblSelectedIndexChangedCF;
                                    cblCheckBoxList.Attributes.Add(
									StringTable.StringLookup.Get(3302), 
									StringTable.StringLookup.Get(3620) + field[
									StringTable.StringLookup.Get(796)].ToString() + 
									StringTable.StringLookup.Get(3394));
                                    isCheckBoxListPostBack = true;
                                }
                            }
                            else
                            {
                                // Postback for a list not driven by another: the full list is
                                // reloaded, here with plain item text and no per-item attribute.
                                List<CFMultiElementInfo> cblvalues_add = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValues(
                                    0, Convert.ToInt32(field[
									StringTable.StringLookup.Get(796)]), GetCurrentLocale());
                                if (cblvalues_add.Any())
                                {
                                    foreach (CFMultiElementInfo item9 in cblvalues_add)
                                    {
                                        cblCheckBoxList.Items.Add(new ListItem(item9.Text, item9.FieldElementID.ToString()));
                                    }
                                    if (cblTriggersOthers)
                                    {
                                        cblCheckBoxList.AutoPostBack = true;
                                        cblCheckBoxList.SelectedIndexChanged += CblSelectedIndexChangedCF;
                                        cblCheckBoxList.Attributes.Add(
										StringTable.StringLookup.Get(
										3302), StringTable.StringLookup.Get(3620) + field[
										StringTable.StringLookup.Get(796)].ToString()
										+ StringTable.StringLookup.Get(3394));
                                        isCheckBoxListPostBack = true;
                                    }
                                    done = true;
                                }
                            }
                            // Wrapper div ID: group ID, key 3692, key-796 value, key 3704,
                            // ModuleId. The lookup is made in myDiv before the list is placed.
                            Control existingChevronDiv = myDiv.FindControl(_TemplateGroupID 
							+ StringTable.StringLookup.Get(3692) + field[
						StringTable.StringLookup.Get(796)].ToString() + 
					StringTable.StringLookup.Get(3704) + ModuleId);
                            if (existingChevronDiv == null)
                            {
                                // New wrapper (tag from key 3728) that holds the list. When
                                // nothing was loaded, it gets the style entry key 3738 set to key
                                // 3756.
                                HtmlGenericControl chevronDiv = new HtmlGenericControl(
								StringTable.StringLookup.Get(3728));
                                chevronDiv.ID = _TemplateGroupID 
								+ StringTable.StringLookup.Get(3692) + field[
								StringTable.StringLookup.Get(796)].ToString() 
								+ StringTable.StringLookup.Get(3704) + ModuleId;
                                if (!done)
                                {
                                    chevronDiv.Style[
									StringTable.StringLookup.Get(3738)] = 
								StringTable.StringLookup.Get(3756);
                                }
                                chevronDiv.Controls.Add(cblCheckBoxList);
                                myDiv.Controls.Add(chevronDiv);
                                // An empty list also gets the literal under key 3768 after the
                                // wrapper.
                                if (cblCheckBoxList.Items.Count == 0)
                                {
                                    myDiv.Controls.Add(new LiteralControl(
									StringTable.StringLookup.Get(3768)));
                                }
                            }
                            else
                            {
                                // An existing wrapper only gets the same style when nothing was
                                // loaded; the list is not placed in it.
                                HtmlGenericControl foundChevronDiv = (HtmlGenericControl)existingChevronDiv;
                                if (!done)
                                {
                                    foundChevronDiv.Style[
									StringTable.StringLookup.Get(3738)] = 
								StringTable.StringLookup.Get(3756);
                                }
                            }
                            break;
                        }
                    case CFControlType.File:
                        {
                            // File field: two panels, one with the FileUpload and two buttons, one
                            // with a single button. There are no validators and the required flag
                            // is not read.
                            string filesPanelId = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString()
						+ StringTable.StringLookup.Get(3826);
                            FileUpload fuFile = new FileUpload();
                            // Upload-control suffix key 3842; this is the control the label pass
                            // ties the label to.
                            fuFile.ID = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString()
						+ StringTable.StringLookup.Get(3842);
                            labelledControls.Add(new ArticleTitleSource(myLabel.ID, fuFile.ID));
                            string imagesPanelId = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString()
						+ StringTable.StringLookup.Get(3862);
                            Panel pnlFiles = new Panel();
                            pnlFiles.ID = filesPanelId;
                            pnlFiles.Controls.Add(fuFile);
                            // HtmlInputButton controls with captions from lookup keys; no handlers
                            // are wired to them in this method.
                            HtmlInputButton btnUpload = new HtmlInputButton();
                            btnUpload.ID = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString()
						+ StringTable.StringLookup.Get(3886);
                            btnUpload.Value = 
						StringTable.StringLookup.Get(3902);
                            pnlFiles.Controls.Add(btnUpload);
                            // Base ID without a suffix (group ID, key 790, key-796 value); every
                            // control ID in this case starts with it, and it is added to the
                            // class-level uploadFieldIds.
                            string uploadFieldId = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString();
                            uploadFieldIds.Add(uploadFieldId);
                            HtmlInputButton btnRemove = new HtmlInputButton();
                            btnRemove.ID = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString()
						+ StringTable.StringLookup.Get(3916);
                            btnRemove.Value = 
						StringTable.StringLookup.Get(3934);
                            pnlFiles.Controls.Add(btnRemove);
                            myDiv.Controls.Add(pnlFiles);
                            Panel pnlImages = new Panel();
                            pnlImages.ID = imagesPanelId;
                            HtmlInputButton btnRemoveImages = new HtmlInputButton();
                            btnRemoveImages.ID = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString()
						+ StringTable.StringLookup.Get(3950);
                            btnRemoveImages.Value = 
						StringTable.StringLookup.Get(3968);
                            pnlImages.Controls.Add(btnRemoveImages);
                            // CommentItem carries the key-796 value in CustomFieldID and the base
                            // ID in CustomFieldValue, and is added to the class-level uploadFields
                            // list.
                            CommentItem uploadField = new CommentItem();
                            uploadField.CustomFieldID = field[
							StringTable.StringLookup.Get(796)].ToString();
                            uploadField.CustomFieldValue = _TemplateGroupID 
							+ StringTable.StringLookup.Get(790) + field[
						StringTable.StringLookup.Get(796)].ToString();
                            uploadFields.Add(uploadField);
                            myDiv.Controls.Add(pnlImages);
                            break;
                        }
                }
                // Every row's div joins the holder, including rows of unknown type, which show
                // just their label.
                fieldsHolder.Controls.Add(myDiv);
            }
            Panel pnlCMPane = new Panel();
            // Outer pane ID: group ID, key 790, ModuleId. ModuleId keeps the IDs distinct when two
            // module instances on one page show the same group.
            pnlCMPane.ID = 
			_TemplateGroupID 
			+ StringTable.StringLookup.Get(790) 
			+ ModuleId;
            // In preview the pane is still built and attached, so the control IDs match between
            // modes; only its rendering is switched off.
            pnlCMPane.Visible = !isPreview;
            pnlCMPane.Controls.Add(fieldsHolder);
            // The field controls become reachable from phCustomFields only here, which is why the
            // label pass runs after this point.
            phCustomFields.Controls.Add(pnlCMPane);
            // Second pass over the same rows, possibly with flag values changed by the first pass.
            foreach (DataRow label in customFieldsData.Tables[0].Rows)
            {
                // Reset to null for each row, so the ?? below builds a fresh predicate bound to
                // this row's labelControl.
                Func<ArticleTitleSource, bool> selector = null;
                // Rebuilds the label ID from the first pass. The cast throws if a control with
                // that ID exists but is not a LabelControl, and a null result skips the row.
                LabelControl labelControl = (LabelControl)phCustomFields.FindControl(
                    _TemplateGroupID 
				+ StringTable.StringLookup.Get(790) + label[
				StringTable.StringLookup.Get(796)].ToString()
				+ StringTable.StringLookup.Get(826));
                if (labelControl != null)
                {
                    // Label text comes from key 2998, the same column used for dropdown first-item
                    // text; DBNull gives an empty string through ToString.
                    labelControl.Text = label[
					StringTable.StringLookup.Get(2998)].ToString();
                    // ControlName is taken from the first labelledControls pair whose Id equals
                    // the label's ID, using that pair's Label member. Rows that added no pair get
                    // null.
                    IEnumerable<ArticleTitleSource> source = labelledControls.Where(
                        selector ?? 
						(selector = (ArticleTitleSource pair) => pair.Id == labelControl.ID));
                    // titleSelector is a class field filled on first use and reused for every
                    // later row and call.
                    Func<ArticleTitleSource, string> selector2 = 
					titleSelector ?? (titleSelector = ((ArticleTitleSource pair) => pair.Label));
                    labelControl.ControlName = source.Select(selector2).FirstOrDefault();
                    // Help text comes from key 3984, with DBNull again giving an empty string.
                    labelControl.HelpText = label[
					StringTable.StringLookup.Get(3984)].ToString();
                }
            }
        }
    }
}
