/*
 * Handles the search button of the news search module by turning the filled form into one query
 * string and redirecting to the results tab. When advanced search is set, pendingItemId is present
 * and custom fields exist, it walks each custom field and finds that field's input in
 * phCustomFields. The lookup id is controlIndex, then a prefix for the control type, then the
 * field id and an underscore. Each field appends typed filter keys; otherwise a plain text search
 * is built from tbSearchText and the module's search settings. The finished string then goes to
 * Redirect, through the friendly URL provider or through NavigateURL.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Url.FriendlyUrl;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Search {
    public partial class ViewLanraVexNewsSearch : Library.Core.NewsBase, IActionable {
        /// <summary>
        /// Builds the query string and hands it to Redirect at the end, and the two paths never
        /// mix. A filter that can't be read is left out rather than raising an error: a missing
        /// control, empty or unparsable text, or a reversed range. FindControl returns null for any
        /// id that doesn't match, and that field is then skipped without notice.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e) {
            // Stays empty when the text path gets blank search text, so the redirect then carries
            // no search parameters at all.
            string query = string.Empty;
            // Field search runs only when all three conditions hold. If any is false, even an
            // advanced-search setup falls back to the plain text path in the else branch.
            if (GetSearchSettings().SearchType == SearchType.Advanced && pendingItemId != null && allCFs.Count() > 0) {
                // Base part of every field search: results module id, optional aid and section, the
                // "adv" marker, this module's id and a fixed sort key. Each filter below appends
                // "&name=value&", so doubled ampersands are expected; the redirect step drops the
                // empty segments they produce.
                query = "?value=" + displayResultsModuleId + (string.IsNullOrEmpty(socialQueryString) ? "" : "&aid=" + socialQueryString) + (selectedCategoryId != 0 ? "&section=" + selectedCategoryId : "") + "&cf=adv&searchModId=" + ModuleId + "&searchSortBy=NewsArticleID";
                // Visits every custom field in allCFs order, and each adds zero or more segments.
                // A field whose ControlTypeID matches no case below adds nothing.
                foreach (CustomFieldInfo c in allCFs) {
                    // Text, NumberRange, DecimalRange, MoneyRange, Date and Html all look up a box
                    // with the tbSearchCF prefix. The other types use their own prefixes, so the
                    // same field id maps to different control ids by type.
                    switch ((CFControlType)c.ControlTypeID) {
                        case (CFControlType.Text):
                            // For field 5 the id is controlIndex followed by "tbSearchCF5_".
                            TextBox textBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                            if (textBox != null) {
                                string textValue = textBox.Text.Trim();
                                // The text is trimmed and URL-encoded, so " red car " on field 5
                                // becomes cf_5_=red+car. Whitespace-only input adds nothing.
                                if (textValue.Length > 0) query += "&cf_" + c.CustomFieldID + "_=" + System.Web.HttpUtility.UrlEncode(textValue) + "&";
                            }
                            break;
                        case (CFControlType.NumberRange):
                            // A field with a RangeSource is searched as a range typed as
                            // "from-to". Without one, a single number is sent as an upper bound
                            // only.
                            if (c.RangeSource != null) {
                                TextBox numberRangeTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                                // In range mode, text without a hyphen is ignored entirely, so a
                                // lone "10" adds no filter.
                                if (numberRangeTextBox != null && numberRangeTextBox.Text.Contains("-")) {
                                    // Empty pieces are dropped, so "10--20" still yields two
                                    // parts. A leading minus is consumed as well, so "-5-10" reads
                                    // as 5 and 10.
                                    string[] numberRangeParts = numberRangeTextBox.Text.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    int numberRangeFrom = 0, numberRangeTo = 0;
                                    // Only the first two parts are used: both must parse as int,
                                    // and from may equal to but not exceed it. "30-10" adds
                                    // nothing, and "1-2-3" is read as 1 to 2.
                                    if (numberRangeParts.Length > 1 && int.TryParse(numberRangeParts[0], out numberRangeFrom) && int.TryParse(numberRangeParts[1], out numberRangeTo) && numberRangeFrom <= numberRangeTo) {
                                        // "10-20" on field 5 appends cfg_5=10 and cfl_5=20, with
                                        // the from value under cfg_ and the to value under cfl_.
                                        query += "&cfg_" + c.CustomFieldID + "=" + numberRangeFrom + "&cfl_" + c.CustomFieldID + "=" + numberRangeTo + "&";
                                    }
                                }
                            }
                            else {
                                TextBox numberTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                                // Empty text skips parsing altogether.
                                if (numberTextBox != null && numberTextBox.Text.Length > 0) {
                                    int numberValue = 0;
                                    // The text is trimmed before parsing, so surrounding spaces
                                    // are accepted. Non-integer text such as "abc" or "7.5" adds
                                    // nothing.
                                    if (int.TryParse(numberTextBox.Text.Trim(), out numberValue)) {
                                        // A single number reuses the cfl_ key alone, so "7" on
                                        // field 5 becomes cfl_5=7 with no cfg_ bound.
                                        query += "&cfl_" + c.CustomFieldID + "=" + numberValue + "&";
                                    }
                                }
                            }
                            break;
                        case (CFControlType.DecimalRange):
                            if (c.RangeSource != null) {
                                TextBox decimalRangeTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                                // As for whole-number ranges, text with no hyphen is skipped, and
                                // the split drops empty pieces and a leading minus.
                                if (decimalRangeTextBox != null && decimalRangeTextBox.Text.Contains("-")) {
                                    string[] decimalRangeParts = decimalRangeTextBox.Text.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                    decimal decimalRangeFrom = 0, decimalRangeTo = 0;
                                    // Both sides parse with NumberStyles.Any and invariant
                                    // culture. A dot is the decimal separator and commas are group
                                    // separators, so "1,000.5-2000" reads as 1000.5 to 2000. A
                                    // reversed pair adds nothing.
                                    if (decimalRangeParts.Length > 1 && decimal.TryParse(decimalRangeParts[0].ToString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimalRangeFrom) && decimal.TryParse(decimalRangeParts[1].ToString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimalRangeTo) && decimalRangeFrom <= decimalRangeTo) {
                                        // The from value goes under cedg_ and the to value under
                                        // ced_. Both are written with invariant formatting, so the
                                        // query holds a dot separator whatever the current culture
                                        // is.
                                        query += "&cedg_" + c.CustomFieldID + "=" + decimalRangeFrom.ToString(NumberFormatInfo.InvariantInfo) + "&ced_" + c.CustomFieldID + "=" + decimalRangeTo.ToString(NumberFormatInfo.InvariantInfo) + "&";
                                    }

                                }
                            }
                            else {
                                TextBox decimalTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                                // Empty text skips parsing.
                                if (decimalTextBox != null && decimalTextBox.Text.Length > 0) {
                                    decimal decimalValue = 0;
                                    // A single decimal goes under its own key, cede_, unlike the
                                    // whole-number case, which reuses its to key.
                                    if (decimal.TryParse(decimalTextBox.Text.Trim(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimalValue))
                                        query += "&cede_" + c.CustomFieldID + "=" + decimalValue.ToString(NumberFormatInfo.InvariantInfo) + "&";
                                }
                            }
                            break;
                        case (CFControlType.MoneyRange):
                            if (c.RangeSource != null) {
                                TextBox moneyRangeTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                                // Text without a hyphen is skipped, just as for the other ranges.
                                if (moneyRangeTextBox != null && moneyRangeTextBox.Text.Contains("-")) {
                                    string[] moneyRangeParts = moneyRangeTextBox.Text.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    decimal moneyRangeFrom = 0, moneyRangeTo = 0;
                                    // Money parses exactly like a decimal range: NumberStyles.Any,
                                    // invariant culture, and only the first two non-empty parts.
                                    if (moneyRangeParts.Length > 1 && decimal.TryParse(moneyRangeParts[0], NumberStyles.Any, NumberFormatInfo.InvariantInfo, out moneyRangeFrom) && decimal.TryParse(moneyRangeParts[1], NumberStyles.Any, NumberFormatInfo.InvariantInfo, out moneyRangeTo)) {
                                        // Both branches append the same text under the shared
                                        // cedg_/ced_ keys, so together they accept from <= to and
                                        // skip a reversed pair. "5-5" sends cedg_{id}=5 and
                                        // ced_{id}=5.
                                        if (moneyRangeFrom < moneyRangeTo) query += "&cedg_" + c.CustomFieldID + "=" + moneyRangeFrom.ToString(NumberFormatInfo.InvariantInfo) + "&ced_" + c.CustomFieldID + "=" + moneyRangeTo.ToString(NumberFormatInfo.InvariantInfo) + "&";
                                        else if (moneyRangeFrom == moneyRangeTo) query += "&cedg_" + c.CustomFieldID + "=" + moneyRangeFrom.ToString(NumberFormatInfo.InvariantInfo) + "&ced_" + c.CustomFieldID + "=" + moneyRangeTo.ToString(NumberFormatInfo.InvariantInfo) + "&";
                                    }
                                }
                            }
                            else {
                                TextBox moneyTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                                // Empty text skips parsing.
                                if (moneyTextBox != null && moneyTextBox.Text.Length > 0) {
                                    decimal moneyValue = 0;
                                    // A single money value uses its own key, cedm_, which is
                                    // distinct from cede_ for decimals.
                                    if (decimal.TryParse(moneyTextBox.Text.Trim(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out moneyValue))
                                        query += "&cedm_" + c.CustomFieldID + "=" + moneyValue.ToString(NumberFormatInfo.InvariantInfo) + "&";
                                }                            }
                            break;
                        // TextArea, Email and URL fields each use their own prefix (tbSearchCFM,
                        // tbSearchCFE, tbSearchCFU). They all write the same cf_{id}_ key as Text,
                        // trimmed and URL-encoded.
                        case (CFControlType.TextArea):
                            TextBox textAreaTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFM" + c.CustomFieldID + "_") as TextBox;
                            if (textAreaTextBox != null) {
                                string textAreaValue = textAreaTextBox.Text.Trim();
                                if (textAreaValue.Length > 0) query += "&cf_" + c.CustomFieldID + "_=" + System.Web.HttpUtility.UrlEncode(textAreaValue) + "&";
                            }
                            break;
                        case (CFControlType.Email):
                            TextBox emailTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFE" + c.CustomFieldID + "_") as TextBox;
                            if (emailTextBox != null) {
                                string emailValue = emailTextBox.Text.Trim();
                                if (emailValue.Length > 0) query += "&cf_" + c.CustomFieldID + "_=" + System.Web.HttpUtility.UrlEncode(emailValue) + "&";
                            }
                            break;
                        case (CFControlType.URL):
                            TextBox urlTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU" + c.CustomFieldID + "_") as TextBox;
                            if (urlTextBox != null) {
                                string urlValue = urlTextBox.Text.Trim();
                                if (urlValue.Length > 0) query += "&cf_" + c.CustomFieldID + "_=" + System.Web.HttpUtility.UrlEncode(urlValue) + "&";
                            }
                            break;
                        case (CFControlType.DateTime):
                            // The date-time filter has two optional boxes, and the tbSearchCFD2
                            // one holds the to bound.
                            TextBox dateFromTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFD" + c.CustomFieldID + "_") as TextBox;
                            TextBox dateToTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFD2" + c.CustomFieldID + "_") as TextBox;
                            // Both bounds start as null, and a bound left null is not sent.
                            DateTime? dateFrom = null, dateTo = null;
                            if (dateFromTextBox != null) {
                                // A null result from DateTimeHelper.GetValidatedValue is treated
                                // below like an empty box.
                                dateFrom = DateTimeHelper.GetValidatedValue(dateFromTextBox.Text);
                                // The box is disposed as soon as its text is read, and nothing
                                // later in this handler touches it.
                                dateFromTextBox.Dispose();
                            }
                            if (dateToTextBox != null) {
                                dateTo = DateTimeHelper.GetValidatedValue(dateToTextBox.Text);
                                dateToTextBox.Dispose();
                            }
                            // Nothing is added when neither bound is usable.
                            if (dateFrom != null || dateTo != null) {
                                // With both bounds present, a reversed pair adds nothing at all,
                                // not even one side.
                                if (dateFrom != null && dateTo != null) {
                                    // Values are formatted with DateTime.ToString(), which follows
                                    // the current culture. They are URL-encoded because that
                                    // format can hold spaces, slashes and colons.
                                    if (dateFrom.Value <= dateTo.Value) query += "&cfdf_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(dateFrom.Value.ToString()) + "&cfdl_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(dateTo.Value.ToString()) + "&";
                                }
                                else if (dateFrom != null) query += "&cfdf_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(dateFrom.Value.ToString()) + "&";
                                else query += "&cfdl_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(dateTo.Value.ToString()) + "&";
                            }
                            break;
                        case (CFControlType.Date):
                            TextBox dateTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                            // Date text is not URL-encoded; only spaces become '+', which query
                            // parsing reads back as spaces. The text must be 1 to 299 characters
                            // long, or nothing is added.
                            if (dateTextBox != null && dateTextBox.Text.Length > 0 && dateTextBox.Text.Length < 300) query += "&cf_" + c.CustomFieldID + "_=" + dateTextBox.Text.Replace(' ', '+') + "&";
                            break;
                        case (CFControlType.Time):
                            TextBox timeTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFT" + c.CustomFieldID + "_") as TextBox;
                            // Time follows the Date rule, including the length limit and
                            // space-to-plus step, but its box uses the tbSearchCFT prefix.
                            if (timeTextBox != null && timeTextBox.Text.Length > 0 && timeTextBox.Text.Length < 300) query += "&cf_" + c.CustomFieldID + "_=" + timeTextBox.Text.Replace(' ', '+') + "&";
                            break;
                        case (CFControlType.CheckBox):
                            CheckBox checkBox = phCustomFields.FindControl(controlIndex + "cbSearchBck" + c.CustomFieldID + "_") as CheckBox;
                            // An unchecked box adds nothing, so this filter can only ask for the
                            // box to be set. The segment has no trailing '&', and the next
                            // segment's leading '&' separates it.
                            if (checkBox != null && checkBox.Checked) query += "&cfc_" + c.CustomFieldID + "=1";
                            break;
                        case (CFControlType.Flag):
                            DropDownList flagDropDown = phCustomFields.FindControl(controlIndex + "ddSearchCFF" + c.CustomFieldID + "_") as DropDownList;
                            // "x" is the drop-down value that means no choice. Any other selected
                            // value is sent as is, without URL encoding, under the plain cff_{id}
                            // key.
                            if (flagDropDown != null && flagDropDown.SelectedValue != "x") query += "&cff_" + c.CustomFieldID + "=" + flagDropDown.SelectedValue + "&";
                            break;

                        case (CFControlType.MultipleChoice):
                            // The view type chosen for the field decides how its choices are read.
                            // A view type not listed adds nothing.
                            switch (c.MultiElementSearchViewType) {
                                case (MultiElementSearchViewType.RadioButtons):
                                    RadioButtonList radioButtonList = phCustomFields.FindControl(controlIndex + "rbSearchCFM" + c.CustomFieldID + "_") as RadioButtonList;
                                    if (radioButtonList != null) foreach (ListItem item in radioButtonList.Items)
                                            if (item.Selected) query += "&cff_" + c.CustomFieldID + "=" + item.Value + "&";
                                    break;
                                case (MultiElementSearchViewType.DropDownList):
                                    DropDownList choiceDropDown = phCustomFields.FindControl(controlIndex + "ddSearchCFM" + c.CustomFieldID + "_") as DropDownList;
                                    // As for Flag, "x" means no choice, and any other value goes
                                    // under cff_{id}.
                                    if (choiceDropDown != null && choiceDropDown.SelectedValue != "x") query += "&cff_" + c.CustomFieldID + "=" + choiceDropDown.SelectedValue + "&";
                                    break;
                                case (MultiElementSearchViewType.MultipleChoicesListBox):
                                    ListBox choiceListBox = phCustomFields.FindControl(controlIndex + "lbSearchCFM" + c.CustomFieldID + "_") as ListBox;
                                    if (choiceListBox != null) foreach (ListItem item in choiceListBox.Items)
                                            if (item.Selected) query += "&cff_" + c.CustomFieldID + "_" + item.Value + "=" + item.Value + "&";
                                    break;
                            }
                            break;
                        case (CFControlType.MultipleChoiceMultipleChoices):
                            switch (c.MultiElementSearchViewType) {
                                case (MultiElementSearchViewType.RadioButtons):
                                    // For multiple-answer fields, the RadioButtons view type is
                                    // read from a CheckBoxList with the cblSearchCFM prefix. Each
                                    // checked item gets its own per-value key, as in the list box.
                                    CheckBoxList checkBoxList = phCustomFields.FindControl(controlIndex + "cblSearchCFM" + c.CustomFieldID + "_") as CheckBoxList;
                                    if (checkBoxList != null) foreach (ListItem item in checkBoxList.Items)
                                            if (item.Selected) query += "&cff_" + c.CustomFieldID + "_" + item.Value + "=" + item.Value + "&";
                                    break;
                                case (MultiElementSearchViewType.DropDownList):
                                    DropDownList choicesDropDown = phCustomFields.FindControl(controlIndex + "ddSearchCFM" + c.CustomFieldID + "_") as DropDownList;
                                    // The drop-down allows one pick, so it uses the single
                                    // cff_{id} key, as single-choice fields do.
                                    if (choicesDropDown != null && choicesDropDown.SelectedValue != "x") query += "&cff_" + c.CustomFieldID + "=" + choicesDropDown.SelectedValue + "&";
                                    break;
                                case (MultiElementSearchViewType.MultipleChoicesListBox):
                                    ListBox choicesListBox = phCustomFields.FindControl(controlIndex + "lbSearchCFM" + c.CustomFieldID + "_") as ListBox;
                                    if (choicesListBox != null) foreach (ListItem item in choicesListBox.Items)
                                            if (item.Selected) query += "&cff_" + c.CustomFieldID + "_" + item.Value + "=" + item.Value + "&";
                                    break;
                            }
                            break;
                        case (CFControlType.Author):

                            DropDownList authorDropDown = phCustomFields.FindControl(controlIndex + "ddAuthor" + c.CustomFieldID + "_") as DropDownList;
                            if (authorDropDown != null) {
                                int authorId = 0;
                                // The selected value must parse as a positive int. A 0, negative
                                // or non-numeric value adds no filter.
                                if (int.TryParse(authorDropDown.SelectedValue, out authorId) && authorId > 0) query += "&cff_" + c.CustomFieldID + "=" + authorId + "&";
                            }
                            break;
                        case (CFControlType.User):
                            DropDownList memberDropDown = phCustomFields.FindControl(controlIndex + "ddMember" + c.CustomFieldID + "_") as DropDownList;
                            if (memberDropDown != null) {
                                // Member entries carry a "mem_" marker that is removed before
                                // parsing. "mem_12" and "12" both send cff_{id}=12, so the query
                                // does not tell the two kinds apart.
                                if (memberDropDown.SelectedValue.Contains("mem_")) {
                                    int memberId = 0;
                                    if (int.TryParse(memberDropDown.SelectedValue.Replace("mem_", ""), out memberId) && memberId > 0) query += "&cff_" + c.CustomFieldID + "=" + memberId + "&";
                                }
                                else {
                                    int userId = 0;
                                    // A plain value must also parse as a positive int to be sent.
                                    if (int.TryParse(memberDropDown.SelectedValue, out userId) && userId > 0) query += "&cff_" + c.CustomFieldID + "=" + userId + "&";
                                }
                            }
                            break;
                        case (CFControlType.UserExtendedProperty):
                            // The datasource element under the Options root decides how the two
                            // bound boxes are parsed. A field without options or without that
                            // element adds nothing. A datasource value other than the five listed
                            // also adds nothing.
                            if (c.Options != null && c.Options.Root.Element("datasource") != null)
                                switch (c.Options.Root.Element("datasource").Value) {
                                    // Every datasource uses the box pair tbSearchCFU/tbSearchCFU2
                                    // and writes cfufref_ for from and cfuref_ for to. Only the
                                    // parsing differs between them.
                                    case "Datetime":
                                        TextBox datetimeFromTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU" + c.CustomFieldID + "_") as TextBox;
                                        TextBox datetimeToTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU2" + c.CustomFieldID + "_") as TextBox;
                                        DateTime? datetimeFromValue = null, datetimeToValue = null;
                                        if (datetimeFromTextBox != null) {
                                            // A null from DateTimeHelper.GetValidatedValue leaves
                                            // this bound unset, and the box is disposed after
                                            // reading.
                                            datetimeFromValue = DateTimeHelper.GetValidatedValue(datetimeFromTextBox.Text);
                                            datetimeFromTextBox.Dispose();
                                        }
                                        if (datetimeToTextBox != null) {
                                            datetimeToValue = DateTimeHelper.GetValidatedValue(datetimeToTextBox.Text);
                                            datetimeToTextBox.Dispose();
                                        }
                                        if (datetimeFromValue != null || datetimeToValue != null) {
                                            if (datetimeFromValue != null && datetimeToValue != null) {
                                                // With both bounds, a reversed pair adds nothing,
                                                // and ordered values are written with the
                                                // current-culture DateTime.ToString() and then
                                                // URL-encoded.
                                                if (datetimeFromValue.Value <= datetimeToValue.Value) query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(datetimeFromValue.Value.ToString()) + "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(datetimeToValue.Value.ToString()) + "&";
                                            }
                                            else if (datetimeFromValue != null) {
                                                // A lone from bound is sent without a to bound.
                                                query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(datetimeFromValue.Value.ToString()) + "&";
                                            }
                                            else {
                                                // A lone to bound is sent without a from bound.
                                                query += "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(datetimeToValue.Value.ToString()) + "&";
                                            }
                                        }
                                        break;
                                    case "Number":
                                        TextBox numberFromTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU" + c.CustomFieldID + "_") as TextBox;
                                        TextBox numberToTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU2" + c.CustomFieldID + "_") as TextBox;
                                        // The Number source is read as whole numbers; the bounds
                                        // take the same keys as the Datetime source.
                                        int? numberFromValue = null, numberToValue = null;
                                        // numberValue is the shared TryParse target for both
                                        // boxes, and each result is copied into its nullable
                                        // before the next parse.
                                        int numberValue;
                                        if (numberFromTextBox != null) {
                                            // A non-integer leaves the bound null. A from of "5"
                                            // with a to of "x" sends only cfufref_{id}=5.
                                            numberFromValue = int.TryParse(numberFromTextBox.Text, out numberValue) ? numberValue : (int?)null;
                                            numberFromTextBox.Dispose();
                                        }
                                        if (numberToTextBox != null) {
                                            numberToValue = int.TryParse(numberToTextBox.Text, out numberValue) ? numberValue : (int?)null;
                                            numberToTextBox.Dispose();
                                        }
                                        // The same ordering rule applies as for dates. For
                                        // example, 5 and 9 give cfufref_{id}=5 and cfuref_{id}=9,
                                        // while 9 and 5 add nothing.
                                        if (numberFromValue != null || numberToValue != null) {
                                            if (numberFromValue != null && numberToValue != null) {
                                                if (numberFromValue.Value <= numberToValue.Value) query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(numberFromValue.Value.ToString()) + "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(numberToValue.Value.ToString()) + "&";
                                            }
                                            else if (numberFromValue != null) {
                                                query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(numberFromValue.Value.ToString()) + "&";
                                            }
                                            else {
                                                query += "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(numberToValue.Value.ToString()) + "&";
                                            }
                                        }
                                        break;
                                    case "Float":
                                        TextBox floatFromTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU" + c.CustomFieldID + "_") as TextBox;
                                        TextBox floatToTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU2" + c.CustomFieldID + "_") as TextBox;
                                        decimal? floatFromValue = null, floatToValue = null;
                                        decimal floatValue;
                                        if (floatFromTextBox != null) {
                                            // Unlike the DecimalRange control type, this parse has
                                            // no invariant culture, so the decimal separator
                                            // follows the current culture. ToString writes the
                                            // value back the same way.
                                            floatFromValue = decimal.TryParse(floatFromTextBox.Text, out floatValue) ? floatValue : (decimal?)null;
                                            floatFromTextBox.Dispose();
                                        }
                                        if (floatToTextBox != null) {
                                            floatToValue = decimal.TryParse(floatToTextBox.Text, out floatValue) ? floatValue : (decimal?)null;
                                            floatToTextBox.Dispose();
                                        }
                                        if (floatFromValue != null || floatToValue != null) {
                                            if (floatFromValue != null && floatToValue != null) {
                                                // A reversed pair adds nothing; otherwise both
                                                // bounds are URL-encoded and sent.
                                                if (floatFromValue.Value <= floatToValue.Value) query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(floatFromValue.Value.ToString()) + "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(floatToValue.Value.ToString()) + "&";
                                            }
                                            else if (floatFromValue != null) {
                                                query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(floatFromValue.Value.ToString()) + "&";
                                            }
                                            else {
                                                query += "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(floatToValue.Value.ToString()) + "&";
                                            }
                                        }
                                        break;
                                    // Datasource4 is read as a pair of date-times, just like
                                    // Datetime, with the same keys and ordering rule.
                                    case "Datasource4":
                                        TextBox fourthFromTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU" + c.CustomFieldID + "_") as TextBox;
                                        TextBox fourthToTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU2" + c.CustomFieldID + "_") as TextBox;
                                        DateTime? fourthFromValue = null, fourthToValue = null;
                                        if (fourthFromTextBox != null) {
                                            fourthFromValue = DateTimeHelper.GetValidatedValue(fourthFromTextBox.Text);
                                            fourthFromTextBox.Dispose();
                                        }
                                        if (fourthToTextBox != null) {
                                            fourthToValue = DateTimeHelper.GetValidatedValue(fourthToTextBox.Text);
                                            fourthToTextBox.Dispose();
                                        }
                                        if (fourthFromValue != null || fourthToValue != null) {
                                            if (fourthFromValue != null && fourthToValue != null) {
                                                if (fourthFromValue.Value <= fourthToValue.Value) query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fourthFromValue.Value.ToString()) + "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fourthToValue.Value.ToString()) + "&";
                                            }
                                            else if (fourthFromValue != null) {
                                                query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fourthFromValue.Value.ToString()) + "&";
                                            }
                                            else {
                                                query += "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fourthToValue.Value.ToString()) + "&";
                                            }
                                        }
                                        break;
                                    // Datasource5 is also read as date-times, identical to
                                    // Datetime and Datasource4.
                                    case "Datasource5":
                                        TextBox fifthFromTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU" + c.CustomFieldID + "_") as TextBox;
                                        TextBox fifthToTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCFU2" + c.CustomFieldID + "_") as TextBox;
                                        DateTime? fifthFromValue = null, fifthToValue = null;
                                        if (fifthFromTextBox != null) {
                                            fifthFromValue = DateTimeHelper.GetValidatedValue(fifthFromTextBox.Text);
                                            fifthFromTextBox.Dispose();
                                        }
                                        if (fifthToTextBox != null) {
                                            fifthToValue = DateTimeHelper.GetValidatedValue(fifthToTextBox.Text);
                                            fifthToTextBox.Dispose();
                                        }
                                        if (fifthFromValue != null || fifthToValue != null) {
                                            if (fifthFromValue != null && fifthToValue != null) {
                                                if (fifthFromValue.Value <= fifthToValue.Value) query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fifthFromValue.Value.ToString()) + "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fifthToValue.Value.ToString()) + "&";
                                            }
                                            else if (fifthFromValue != null) {
                                                query += "&cfufref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fifthFromValue.Value.ToString()) + "&";
                                            }
                                            else {
                                                query += "&cfuref_" + c.CustomFieldID + "=" + System.Web.HttpUtility.UrlEncode(fifthToValue.Value.ToString()) + "&";
                                            }
                                        }
                                        break;
                                }
                            break;
                        case (CFControlType.Country):
                            DropDownList countryDropDown = phCustomFields.FindControl(controlIndex + "ddSearchCFCY" + c.CustomFieldID + "_") as DropDownList;
                            // "x" means no country chosen. Any other value is sent under cf_{id}_
                            // without URL encoding.
                            if (countryDropDown != null && countryDropDown.SelectedValue != "x") query += "&cf_" + c.CustomFieldID + "_=" + countryDropDown.SelectedValue + "&";
                            break;
                        case (CFControlType.Html):
                            // Html fields share the tbSearchCF prefix with Text, and their value
                            // is trimmed and URL-encoded the same way.
                            TextBox htmlTextBox = phCustomFields.FindControl(controlIndex + "tbSearchCF" + c.CustomFieldID + "_") as TextBox;
                            if (htmlTextBox != null) {
                                string htmlValue = htmlTextBox.Text.Trim();
                                if (htmlValue.Length > 0) query += "&cf_" + c.CustomFieldID + "_=" + System.Web.HttpUtility.UrlEncode(htmlValue) + "&";
                            }
                            break;
                    }
                }
                // The AND/OR flag is added only when the settings show that choice; otherwise
                // neither anded nor ored is sent.
                if (GetSearchSettings().ShowCFUseORBetweenElements) {

                    // This radio list's id is built from ModuleId alone, with neither controlIndex
                    // nor a field id.
                    RadioButtonList andOrList = phCustomFields.FindControl("rbCFLRarop" + ModuleId.ToString()) as RadioButtonList;
                    if (andOrList != null) {
                        // A selected value other than "and" or "or", including no selection, adds
                        // no flag.
                        if (andOrList.SelectedValue == "and") {
                            query += "&anded=1";
                        }
                        else if (andOrList.SelectedValue == "or") {
                            query += "&ored=1";
                        }

                    }
                }
            }
            else {
                // The text is trimmed, so whitespace-only input counts as empty and leaves query
                // empty.
                string searchText = tbSearchText.Text.Trim();
                if (searchText.Length > 0) {
                    // ValueContains is the default, so a SearchWay value not listed below still
                    // searches by containment.
                    string searchWay = "ValueContains";
                    switch (GetSearchSettings().SearchWay) {
                        case (SearchWay.StartsWith):
                            searchWay = "ValueStartsWith";
                            break;

                        case (SearchWay.EndsWith):
                            searchWay = "ValueEndsWith";
                            break;

                        case (SearchWay.Contains):
                            searchWay = "ValueContains";
                            break;
                    }
                    // Child categories take priority: when they are on, the single-category flag
                    // is never added. ExtraQuery is inserted as is. section is filled from
                    // selectedCategoryId, as in the field path. The search text is always
                    // URL-encoded.
                    query = "?value=" + displayResultsModuleId + (string.IsNullOrEmpty(socialQueryString) ? "" : "&aid=" + socialQueryString) + "&cf=adv&searchModId=" + ModuleId + (GetSearchSettings().AutoAddChildCategories ? "&childCat=1" : GetSearchSettings().ShowAllCategories ? "" : "&searchShowOnlyFrom1Cat=1") + (GetSearchSettings().DisplayAllAuthors ? "" : "&searchShowOnlyFromUsers=1") + (string.IsNullOrEmpty(ExtraQuery) ? "" : ExtraQuery) + "&searchWay=" + searchWay + (selectedCategoryId != 0 ? "&section=" + selectedCategoryId : "") + "&v=" + HttpUtility.UrlEncode(searchText);
                }
            }
            // With friendly URLs, the results tab id is written directly before query, so tab 57
            // gives "57?value=…", and this string goes to the friendly URL provider together with
            // the results tab. Otherwise query is cut at every '&' and the non-empty pieces go to
            // NavigateURL as separate parameters. This drops the empty segments that the doubled
            // ampersands create.
            if (_UseFriendlyUrls) Redirect(FriendlyUrlProvider.Instance().FriendlyUrl(new TabController().GetTab(resultsTabId, PortalId, false), resultsTabId + query));
            else
                Redirect(Globals.NavigateURL(resultsTabId, "", query.Split("&".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)));
        }

    }
}
