/*
 * Builds the custom-field search form of the results module (resultsModuleId) inside
 * phCustomFields. Earlier choices are first read back from the "cff_" query keys into two lists.
 * Each field then goes, by control type, either to one of the list builders (BindCustomField,
 * RenderMultiElementListItemCheckBoxList, AddCustomFieldControl2, AddCustomFieldControl), which
 * get those choices, or to AddSearchInput, which adds plain inputs. Every input ID begins with
 * controlIndex, which is set to 1 before any control is added, so the IDs that btnSearch_Click
 * reads keep the same form. Number, decimal and money fields with a range source, and date-time
 * fields, also queue a FilterItem in filterItems or a DateFieldItem in dateRanges.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Search.Utilities;

namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {
        /// <summary>
        /// The ScriptManager method filter of UpdatePanel_Unload, created once.
        /// </summary>
        private static System.Func<System.Reflection.MethodInfo, bool> methodFilter;

        /// <summary>
        /// Builds the custom-field search of the results module (resultsModuleId): one input
        /// per field in phCustomFields, the AND/OR choice, the search button and the reset link.
        /// Earlier choices come back in the results query as "cff_&lt;field&gt;=&lt;value&gt;"
        /// or "cff_&lt;field&gt;_&lt;value&gt;=&lt;value&gt;" (btnSearch_Click) and are handed to
        /// the element-list builders.
        /// </summary>
        private void InitAdvancedSearch()
        {
            pnlAdvancedSearch.Visible = true;
            // controlIndex must be set before any control is created because every input ID starts
            // with it; for field 7 a text box becomes "1tbSearchCF7_".
            controlIndex = 1;
            SetControlLocator(new ControlLocator(phCustomFields));
            allCFs = CustomFieldsDB.GetCustomFields(resultsModuleId);

            List<FieldValuePair> fieldValues = new List<FieldValuePair>();
            List<LanraVexNewsSelectedCustomFields> selectedValues = new List<LanraVexNewsSelectedCustomFields>();
            // AllKeys can hold null for a query part that has no "=" (such as "?abc"), so null
            // keys are skipped before StartsWith is called.
            foreach (string key in Request.QueryString.AllKeys.Where(k => k != null && k.StartsWith("cff_")))
            {
                // Substring(4) drops "cff_" and Split('_')[0] keeps the field id, so "cff_7_3" and
                // "cff_7" both give "7". A key whose id names none of the module's fields is
                // dropped.
                CustomFieldInfo field = allCFs.FirstOrDefault(f => f.CustomFieldID.ToString() == key.Substring(4).Split('_')[0]);
                if (field != null)
                {
                    // The pair holds the field id as text first and the raw query value second;
                    // "cff_7_3=3" gives ("7", "3").
                    FieldValuePair pair = new FieldValuePair();
                    pair.SetFirst(field.CustomFieldID.ToString());
                    pair.SetSecond(Request.QueryString[key]);
                    fieldValues.Add(pair);
                    // The control ID is controlIndex, then "1_", the field id and "_0"; with
                    // controlIndex 1 and field 7 it is "11_7_0".
                    selectedValues.Add(new LanraVexNewsSelectedCustomFields(pair.GetFirst(), field.ControlTypeID, controlIndex + "1_" + pair.GetFirst() + "_0", pair.GetSecond()));
                }
            }

            foreach (CustomFieldInfo customFieldInfo in allCFs)
            {
                // Drop-down, check box list, drop-down-multi and radio button list fields go to
                // the list builders with the saved choices. All other types, including any value
                // outside the enum, go to AddSearchInput, which gets no saved values.
                switch ((CFControlType)customFieldInfo.ControlTypeID)
                {
                    case CFControlType.DropDownList:
                        phCustomFields.Controls.Add(new LiteralControl("<table>"));
                        BindCustomField(customFieldInfo, fieldValues, true);
                        phCustomFields.Controls.Add(new LiteralControl("</table>"));
                        break;
                    case CFControlType.CheckBoxList:
                        RenderMultiElementListItemCheckBoxList(customFieldInfo, selectedValues, true);
                        break;
                    case CFControlType.DropDownMulti:
                        AddCustomFieldControl2(customFieldInfo, fieldValues, true);
                        break;
                    case CFControlType.RadioButtonList:
                        AddCustomFieldControl(customFieldInfo, fieldValues, true);
                        break;
                    default:
                        AddSearchInput(customFieldInfo);
                        break;
                }
            }

            // The AND/OR list starts with no item selected, and its ID uses the module id rather
            // than the controlIndex prefix.
            if (GetSearchSettings().ShowCFUseORBetweenElements)
            {
                RadioButtonList andOrList = new RadioButtonList { ID = "rbCFLRarop" + ModuleId, RepeatDirection = RepeatDirection.Horizontal, RepeatLayout = RepeatLayout.Flow };
                andOrList.Items.Add(new ListItem(_("UseAndBetweenElements"), "and"));
                andOrList.Items.Add(new ListItem(_("UseOrBetweenElements"), "or"));
                phCustomFields.Controls.Add(andOrList);
            }
            // Clicking the button runs only the validators in the group "vgSubmitForm" plus the
            // module id, so validators in other groups don't block the search.
            LinkButton searchButton = new LinkButton { ID = "btnSearchCF" + ModuleId, Text = _("Search"), CssClass = "SearchButton", ValidationGroup = "vgSubmitForm" + ModuleId };
            searchButton.Click += OnSearchRequested;
            phCustomFields.Controls.Add(searchButton);
            if (GetSearchSettings().ResetButtonVisible)
            {
                phCustomFields.Controls.Add(new HyperLink { ID = "btnReset" + ModuleId, Text = _("Reset"), CssClass = "ResetButton" });
            }
        }

        /// <summary>
        /// Adds the input of a field that btnSearch_Click reads, with the control ID it reads.
        /// </summary>
        private void AddSearchInput(CustomFieldInfo customFieldInfo)
        {
            // For field 7 the suffix is "7_"; AddTextBox and AddList then prepend controlIndex and
            // the type prefix, giving "1tbSearchCF7_".
            string id = customFieldInfo.CustomFieldID + "_";
            // This div is closed after the switch, so a field's label and all its inputs share one
            // container. The label text is HTML-encoded before it goes into the literal markup.
            phCustomFields.Controls.Add(new LiteralControl("<div class=\"customFieldContainer\">"
                + (customFieldInfo.ShowLabel ? "<span class=\"SearchCFLabel\">" + HttpUtility.HtmlEncode(customFieldInfo.LabelValue) + "</span>" : "")));
            switch ((CFControlType)customFieldInfo.ControlTypeID)
            {
                // Text, Date and Html fields get one text box with the same "tbSearchCF" prefix
                // that AddRangeInput uses for number boxes.
                case CFControlType.Text:
                case CFControlType.Date:
                case CFControlType.Html:
                    AddTextBox("tbSearchCF" + id);
                    break;
                case CFControlType.TextArea:
                    AddTextBox("tbSearchCFM" + id).TextMode = TextBoxMode.MultiLine;
                    break;
                case CFControlType.Email:
                    AddTextBox("tbSearchCFE" + id);
                    break;
                case CFControlType.URL:
                    AddTextBox("tbSearchCFU" + id);
                    break;
                case CFControlType.Time:
                    AddTextBox("tbSearchCFT" + id);
                    break;
                case CFControlType.NumberRange:
                    AddRangeInput(customFieldInfo, SearchUtilities.ValidationNumber);
                    break;
                case CFControlType.DecimalRange:
                    AddRangeInput(customFieldInfo, SearchUtilities.ValidationDecimal);
                    break;
                case CFControlType.MoneyRange:
                    AddRangeInput(customFieldInfo, SearchUtilities.ValidationCurrency);
                    break;
                case CFControlType.DateTime:
                    // A date-time field gets two boxes, "tbSearchCFD" and "tbSearchCFD2". Only the
                    // first box's full ID (for example "1tbSearchCFD7_") is stored in the
                    // DateFieldItem, and ShowTime is set on it.
                    DateFieldItem dateRange = new DateFieldItem();
                    dateRange.SetId(customFieldInfo.CustomFieldID);
                    dateRange.SetName(AddTextBox("tbSearchCFD" + id).ID);
                    dateRange.ShowTime = true;
                    AddTextBox("tbSearchCFD2" + id);
                    dateRanges.Add(dateRange);
                    break;
                case CFControlType.UserExtendedProperty:
                    AddTextBox("tbSearchCFU" + id);
                    AddTextBox("tbSearchCFU2" + id);
                    break;
                case CFControlType.CheckBox:
                    // The check box ID is built by hand with the same controlIndex prefix, for
                    // example "1cbSearchBck7_".
                    phCustomFields.Controls.Add(new CheckBox { ID = controlIndex + "cbSearchBck" + id });
                    break;
                case CFControlType.Flag:
                    // "x" is the value of the leading no-choice item, so it cannot be confused
                    // with Yes ("1") or No ("0").
                    AddList(new DropDownList(), "ddSearchCFF" + id, "x", new[] { new ListItem(_("Yes"), "1"), new ListItem(_("No"), "0") });
                    break;
                case CFControlType.MultipleChoice:
                case CFControlType.MultipleChoiceMultipleChoices:
                    // Each element becomes an item whose value is its FieldElementID, using the
                    // texts of the current cultureCode.
                    ListItem[] elements = customFieldInfo.Elements(cultureCode).Select(e => new ListItem(e.Text, e.FieldElementID.ToString())).ToArray();
                    // A view type other than these three adds no list, so the container holds only
                    // the label.
                    switch (customFieldInfo.MultiElementSearchViewType)
                    {
                        case MultiElementSearchViewType.RadioButtons:
                            // Several answers of a multiple-answer field are ticked in a check box list.
                            if (customFieldInfo.ControlTypeID == (int)CFControlType.MultipleChoice)
                                AddList(new RadioButtonList { RepeatLayout = RepeatLayout.Flow }, "rbSearchCFM" + id, null, elements);
                            else
                                AddList(new CheckBoxList { RepeatLayout = RepeatLayout.Flow }, "cblSearchCFM" + id, null, elements);
                            break;
                        // The drop-down form puts a no-choice item valued "x" ahead of the
                        // elements; the list box below allows several selections and has no
                        // no-choice item.
                        case MultiElementSearchViewType.DropDownList:
                            AddList(new DropDownList(), "ddSearchCFM" + id, "x", elements);
                            break;
                        case MultiElementSearchViewType.MultipleChoicesListBox:
                            AddList(new ListBox { SelectionMode = ListSelectionMode.Multiple }, "lbSearchCFM" + id, null, elements);
                            break;
                    }
                    break;
                case CFControlType.Author:
                    // Only authors that pass HasNoGroup are listed, ordered by
                    // CompareByDisplayName, with "0" as the no-choice value.
                    List<Authors.Author> authors = Authors.GetAuthors(PortalId).Where(HasNoGroup).ToList();
                    authors.Sort(CompareByDisplayName);
                    AddList(new DropDownList(), "ddAuthor" + id, "0", authors.Select(a => new ListItem(a.DisplayName, a.AuthorID.ToString())).ToArray());
                    break;
                case CFControlType.User:
                    // Users are listed in the order GetUsers returns them, with the user id as
                    // value and "0" as no choice.
                    AddList(new DropDownList(), "ddMember" + id, "0", UserController.GetUsers(PortalId).Select(u => new ListItem(u.DisplayName, u.UserID.ToString())).ToArray());
                    break;
                case CFControlType.Country:
                    // Several specific cultures share a region (en-US and es-US both give US), so
                    // GroupBy on the two-letter code keeps one entry per region. The list is
                    // sorted by display name, uses the two-letter code as value and "x" as no
                    // choice.
                    AddList(new DropDownList(), "ddSearchCFCY" + id, "x", CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                        .Select(c => new RegionInfo(c.Name)).GroupBy(r => r.TwoLetterISORegionName).Select(g => g.First())
                        .OrderBy(r => r.DisplayName).Select(r => new ListItem(r.DisplayName, r.TwoLetterISORegionName)).ToArray());
                    break;
            }
            phCustomFields.Controls.Add(new LiteralControl("</div>"));
        }

        /// <summary>
        /// The box of a number, decimal or money field: "from-to" with a slider when the field
        /// has a range, else one number checked by a validator.
        /// </summary>
        private void AddRangeInput(CustomFieldInfo customFieldInfo, string validationType)
        {
            // The box always gets the plain "tbSearchCF" ID, for example "1tbSearchCF7_", whether
            // or not a slider is attached.
            TextBox textBox = AddTextBox("tbSearchCF" + customFieldInfo.CustomFieldID + "_");
            // Without a range source, only a validator of the given kind (Number, Decimal or
            // Currency) is added for the box, and no slider is queued.
            if (customFieldInfo.RangeSource == null)
            {
                phCustomFields.Controls.Add(CreateValidator(validationType, customFieldInfo, textBox.ID));
                return;
            }
            FilterItem slider = new FilterItem();
            slider.SetId(customFieldInfo.CustomFieldID);
            slider.SetControlType((CFControlType)customFieldInfo.ControlTypeID);
            slider.SetTextBoxId(textBox.ID);
            slider.SetDescription(customFieldInfo.LabelValue);
            slider.SetCultureCode(customFieldInfo.RangeSource.Culture);
            // The slider's offset and its minimum are both the range source's Min.
            slider.SetOffset(customFieldInfo.RangeSource.Min);
            slider.SetMinAmount(customFieldInfo.RangeSource.Min);
            slider.SetMaxAmount(customFieldInfo.RangeSource.Max);
            slider.SetStep(customFieldInfo.RangeSource.Step);
            filterItems.Add(slider);
        }

        private TextBox AddTextBox(string id)
        {
            // Adding the controlIndex prefix here keeps typed IDs such as "tbSearchCFE7_" in the
            // same form as the list IDs.
            TextBox textBox = new TextBox { ID = controlIndex + id };
            phCustomFields.Controls.Add(textBox);
            return textBox;
        }

        /// <summary>Adds a list, first with its "no choice" item when it has one.</summary>
        private void AddList(ListControl list, string id, string noChoiceValue, ListItem[] items)
        {
            list.ID = controlIndex + id;
            // A null noChoiceValue means no leading item is added, as for radio, check box and
            // list box lists. Otherwise the localized "DefaultItemText" item comes first with that
            // value, such as "x" or "0".
            if (noChoiceValue != null)
            {
                list.Items.Add(new ListItem(_("DefaultItemText"), noChoiceValue));
            }
            list.Items.AddRange(items);
            phCustomFields.Controls.Add(list);
        }

        /// <summary>
        /// Picks a field's saved term out of a list of (field id, value) pairs.
        /// </summary>
        private sealed class FieldSearchContext
        {
            public CustomFieldInfo customFieldInfo;

            public bool MatchesFieldId(FieldValuePair pair)
            {
                // The field id is compared as text, so a pair whose first part is "07" does not
                // match field 7.
                return pair.GetFirst() == customFieldInfo.CustomFieldID.ToString();
            }
        }

        /// <summary>
        /// A value chosen in a field: the field (ParentID) and its control type, the id of the
        /// field's check box list, and the value.
        /// </summary>
        private sealed class LanraVexNewsSelectedCustomFields
        {
            private readonly string second;

            /// <summary>
            /// parentId is the field id as text, and controlId is the "11_7_0" form built in
            /// InitAdvancedSearch. The value is stored privately and read back through GetSecond.
            /// </summary>
            public LanraVexNewsSelectedCustomFields(string parentId, int parentFieldType, string controlId, string value)
            {
                ParentID = parentId;
                ParentFieldType = parentFieldType;
                ControlID = controlId;
                second = value;
            }

            public string ParentID { get; private set; }
            public int ParentFieldType { get; private set; }
            public string ControlID { get; private set; }

            [System.Runtime.CompilerServices.SpecialName()]
            public string GetSecond()
            {
                return second;
            }
        }
    }
}
