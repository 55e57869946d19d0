/*
 * Builds one search field as a table row holding a drop-down list in phCustomFields, and fills it
 * with the field's elements for cultureCode, including fields that depend on other fields. A field
 * stays a parent only if some field in allCFs names it in its ParentList. It stays a child only if
 * at least one of its listed parents is in allCFs. On the first request with autopostback, child
 * lists are filled from their parents' values in cfValueList and saved selections are restored; on
 * postbacks, child lists are filled from the value posted in hfCFLastTriggerdByList.
 */
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {
        /// <summary>
        /// Adds the row for one drop-down field and decides its items, enabled state and event
        /// wiring. cfValueList holds pairs whose first part is a field ID as text and whose second
        /// part is a value, and it is only read on the first request. The method sets IsParent and
        /// IsChilde to false on customFieldInfo itself when the links they claim do not resolve, so
        /// any caller holding the same object sees the change. It has to run on every request with
        /// the same controlIndex so that the rebuilt list matches the one rendered before.
        /// </summary>
        private void BindCustomField(CustomFieldInfo customFieldInfo, List<FieldValuePair> cfValueList, bool isAutoPostBack)
        {
            // Opens the row: the first cell shows the field's Token, and the second cell, left
            // open here, receives the optional label and the list; the closing tags are added
            // after the list at the end of the method.
            phCustomFields.Controls.Add(new LiteralControl("<tr><td class='LanraVexNews_SearchControl_TD'>" + (customFieldInfo.Token + "</td><td class='LanraVexNews_SearchControl_TD'>")));
            DropDownList ddlCFList = new DropDownList();
            // The ID has the form controlIndex_CustomFieldID_ddl, e.g. "3_12_ddl" for index 3 and
            // field 12, the form that the change handler and ResetChildFields look up. The postback
            // branch looks for its prefix "3_12_" inside the hidden field value, so both places
            // must build it identically. It must also be the same on every request
            // so that Web Forms maps posted values and SelectedIndexChanged back to this
            // dynamically created control.
            ddlCFList.ID = string.Concat(new object[]
            {
                controlIndex,
                "_",
                customFieldInfo.CustomFieldID,
                "_ddl"
            });
            // The first item is a placeholder whose value is "0", which the branches below treat
            // as no selection; with ShowLabel its text is the field's label, otherwise a localized
            // default.
            if (customFieldInfo.ShowLabel)
            {
                ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                Label lblCF = new Label();
                // The label ID reuses the list ID with a "lbl" prefix, e.g. "lbl3_12_ddl", so it
                // also stays the same across requests.
                lblCF.ID = "lbl" + ddlCFList.ID;
                lblCF.Text = "<span style='font-weight:bold'>" + (customFieldInfo.LabelValue + ":</span>");
                // AssociatedControlID makes the label render as an HTML label tied to the list,
                // and the onclick handler returning false stops a click on it from doing its
                // default action.
                lblCF.AssociatedControlID = ddlCFList.ID;
                lblCF.Attributes.Add("onclick", "return false;");
                // The label is added before the list, so it appears in the second cell just ahead
                // of it.
                phCustomFields.Controls.Add(lblCF);
            }
            else
            {
                // Without ShowLabel the placeholder text comes from the DefaultItemText key in
                // this control's local resource file.
                ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
            }

            // A field flagged as parent keeps the flag only if some child in allCFs has this
            // field's ID in its ParentList text; otherwise the flag is cleared on the shared
            // object and the list is not wired for autopostback.
            if (customFieldInfo.IsParent)
            {
                if (!allCFs.Any((CustomFieldInfo p) => p.IsChilde && p.ParentList.Contains(customFieldInfo.CustomFieldID.ToString())))
                {
                    customFieldInfo.IsParent = false;
                }
            }

            // These record how the child's parents resolved: more than one listed ID sets
            // isChildeMultiParent, exactly one stores that ID in childeSingleParentId, and 0 means
            // neither applies.
            bool isChildeMultiParent = false;
            int childeSingleParentId = 0;
            if (customFieldInfo.IsChilde)
            {
                // ParentList is a ';'-separated list of field IDs; empty pieces are dropped, so
                // "4;7;" gives two IDs, and a list with no IDs turns the field into a plain list.
                string[] arrParents = customFieldInfo.ParentList.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (arrParents.Length > 0)
                {
                    var parentIdList = new List<int>();
                    foreach (string parentId in arrParents)
                    {
                        // Convert.ToInt32 throws a FormatException for an entry that is not a
                        // whole number, so every piece of ParentList must be numeric.
                        parentIdList.Add(Convert.ToInt32(parentId));
                    }
                    // Only the listed IDs that exist among allCFs are kept, and if none of them
                    // does, the field stops being a child. The count of listed IDs, not of found
                    // ones, then picks single or multi parent, so "4;7" with only 4 present still
                    // counts as multi-parent.
                    var FilteredCFList = allCFs.Where(p => parentIdList.Contains(p.CustomFieldID)).ToList();
                    if (FilteredCFList.Count == 0)
                    {
                        customFieldInfo.IsChilde = false;
                    }
                    else
                    {
                        if (arrParents.Length == 1)
                        {
                            childeSingleParentId = Convert.ToInt32(arrParents[0]);
                        }
                        else
                        {
                            isChildeMultiParent = true;
                        }
                    }
                }
                else
                {
                    customFieldInfo.IsChilde = false;
                }
            }

            // The flags are copied into locals after the corrections above, so every branch below
            // sees the resolved parent and child roles.
            bool isParent = customFieldInfo.IsParent;
            bool isChilde = customFieldInfo.IsChilde;
            // On the first request the list is filled from scratch; the postback branches further
            // down rebuild it from posted data instead.
            if (!this.IsPostBack)
            {
                // With isAutoPostBack the saved values in cfValueList are used to fill child lists
                // and restore selections; without it no saved value is used.
                if (isAutoPostBack)
                {
                    if (isChilde)
                    {
                        // A child with several parents gets its items from the values chosen in
                        // all of them together.
                        if (isChildeMultiParent)
                        {
                            string parentValues = string.Empty;
                            int parentValue = 0;
                            string[] parents = customFieldInfo.ParentList.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            foreach (string parent in parents)
                            {
                                // Each parent is looked up in cfValueList by its ID text; a parent
                                // with no pair, or whose value is not a whole number, is skipped
                                // and contributes nothing.
                                var parentCFValue = cfValueList.Where(p => p.GetFirst() == parent).FirstOrDefault();
                                if (parentCFValue != null && int.TryParse(parentCFValue.GetSecond(), out parentValue))
                                {
                                    // The parent's chosen value is recorded in elementGroups as a
                                    // drop-down group, and the Contains check skips adding it when
                                    // an equal record is already in the list.
                                    ElementGroupRecord group = new ElementGroupRecord();
                                    group.SetId(Convert.ToInt32(parent));
                                    group.SetValue(parentValue);
                                    group.SetControlType(CFControlType.DropDownList);
                                    if (!elementGroups.Contains(group))
                                    {
                                        elementGroups.Add(group);
                                    }
                                    // customFieldItems gets one record per parent and child pair,
                                    // linking the parent's value to this child's field ID.
                                    CustomFieldItem item = new CustomFieldItem();
                                    item.SetId(Convert.ToInt32(parent));
                                    item.SetValue(parentValue);
                                    item.SetChildFieldId(customFieldInfo.CustomFieldID);
                                    item.SetControlType(CFControlType.DropDownList);
                                    if (!customFieldItems.Contains(item))
                                    {
                                        customFieldItems.Add(item);
                                    }
                                    // parentValues collects each found value followed by ';', e.g.
                                    // parents 4 and 7 with values 10 and 22 give "10;22;".
                                    parentValues = parentValues + parentValue.ToString() + ";";
                                }
                            }
                            // If no parent had a usable value, parentValues is empty and the else
                            // branch below shows the list disabled with only the placeholder.
                            if (parentValues.Length > 0)
                            {
                                // The element lookup receives the ';'-joined parent values and the
                                // culture, and the returned elements become the items after the
                                // placeholder, each keyed by its FieldElementID.
                                List<CFMultiElementInfo> cfMultiElementCollection = customFieldInfo.MultiControlChildeElements(parentValues, cultureCode);
                                if (cfMultiElementCollection.Any())
                                {
                                    foreach (CFMultiElementInfo cfMultiElement in cfMultiElementCollection)
                                    {
                                        ddlCFList.Items.Add(new ListItem(cfMultiElement.Text, cfMultiElement.FieldElementID.ToString()));
                                    }
                                    // The child's own saved value is selected only when it parses
                                    // and matches an item just added; otherwise the placeholder
                                    // stays selected, so a stale value never reaches
                                    // SelectedValue.
                                    int selectedCFMultiElementID = 0;
                                    var selectedCFValue = cfValueList.Where(p => p.GetFirst() == customFieldInfo.CustomFieldID.ToString()).FirstOrDefault();
                                    if (selectedCFValue != null && int.TryParse(selectedCFValue.GetSecond(), out selectedCFMultiElementID) && ddlCFList.Items.FindByValue(selectedCFMultiElementID.ToString()) != null)
                                    {
                                        ddlCFList.SelectedValue = selectedCFMultiElementID.ToString();
                                    }
                                    // A child that is itself a parent is wired so that changing it
                                    // refreshes its own children.
                                    if (isParent)
                                    {
                                        ddlCFList.AutoPostBack = true;
                                        ddlCFList.SelectedIndexChanged += new EventHandler(this.ddlSelectedIndexChangedCF);
                                        // The onchange script calls a client function named from
                                        // the module ID and field ID, e.g. "javascript:return
                                        // 385_CF(12);" for module 385 and field 12. Because it
                                        // starts with return, any script placed after it in the
                                        // same handler is not reached.
                                        ddlCFList.Attributes.Add("onchange", string.Concat(new object[]
                                        {
                                            "javascript:return ",
                                            base.ModuleId,
                                            "_CF(",
                                            customFieldInfo.CustomFieldID,
                                            ");"
                                        }));
                                        // isDependencyPending is set whenever a parent list is
                                        // wired, and this method never clears it.
                                        isDependencyPending = true;
                                    }
                                }
                                else
                                {
                                    // With no elements for the chosen parent values the list is
                                    // disabled; the placeholder with value "0" is added only when
                                    // absent, so it never appears twice.
                                    ddlCFList.Enabled = false;
                                    if (customFieldInfo.ShowLabel)
                                    {
                                        if (ddlCFList.Items.FindByValue("0") == null)
                                        {
                                            ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                                        }
                                    }
                                    else if (ddlCFList.Items.FindByValue("0") == null)
                                    {
                                        ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                                    }
                                }
                            }
                            else
                            {
                                // No parent value parsed, so there is nothing to look up and the
                                // child is shown disabled with the placeholder.
                                ddlCFList.Enabled = false;
                                if (customFieldInfo.ShowLabel)
                                {
                                    if (ddlCFList.Items.FindByValue("0") == null)
                                    {
                                        ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                                    }
                                }
                                else if (ddlCFList.Items.FindByValue("0") == null)
                                {
                                    ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                                }
                            }
                        }
                        else
                        {
                            // A single-parent child reads the parent's value by
                            // childeSingleParentId; despite its name, this variable holds the
                            // parent's value, not this field's selection.
                            int selectedCFMultiElementID2 = 0;
                            var selectedCFValue2 = cfValueList.Where(p => p.GetFirst() == childeSingleParentId.ToString()).FirstOrDefault();
                            if (selectedCFValue2 != null && int.TryParse(selectedCFValue2.GetSecond(), out selectedCFMultiElementID2))
                            {
                                // The same group and item records as in the multi-parent case are
                                // stored, here for the one parent.
                                ElementGroupRecord picked = new ElementGroupRecord();
                                picked.SetId(childeSingleParentId);
                                picked.SetValue(selectedCFMultiElementID2);
                                picked.SetControlType(CFControlType.DropDownList);
                                if (!elementGroups.Contains(picked))
                                {
                                    elementGroups.Add(picked);
                                }
                                CustomFieldItem pickedSingleValue = new CustomFieldItem();
                                pickedSingleValue.SetId(childeSingleParentId);
                                pickedSingleValue.SetValue(selectedCFMultiElementID2);
                                pickedSingleValue.SetChildFieldId(customFieldInfo.CustomFieldID);
                                pickedSingleValue.SetControlType(CFControlType.DropDownList);
                                if (!customFieldItems.Contains(pickedSingleValue))
                                {
                                    customFieldItems.Add(pickedSingleValue);
                                }
                                // This overload takes the single parent value as a number rather
                                // than the ';'-joined text.
                                List<CFMultiElementInfo> cfMultiElementCol = customFieldInfo.MultiControlChildeElements(selectedCFMultiElementID2, cultureCode);
                                if (cfMultiElementCol.Any())
                                {
                                    foreach (CFMultiElementInfo cfMultiElement3 in cfMultiElementCol)
                                    {
                                        ddlCFList.Items.Add(new ListItem(cfMultiElement3.Text, cfMultiElement3.FieldElementID.ToString()));
                                    }
                                    int selectedCFMultiElementID3 = 0;
                                    var selectedCFValue3 = cfValueList.Where(p => p.GetFirst() == customFieldInfo.CustomFieldID.ToString()).FirstOrDefault();
                                    // As above, the child's own saved value is selected only when
                                    // it matches an item now in the list.
                                    if (selectedCFValue3 != null && int.TryParse(selectedCFValue3.GetSecond(), out selectedCFMultiElementID3) && ddlCFList.Items.FindByValue(selectedCFMultiElementID3.ToString()) != null)
                                    {
                                        ddlCFList.SelectedValue = selectedCFMultiElementID3.ToString();
                                    }
                                    if (isParent)
                                    {
                                        ddlCFList.AutoPostBack = true;
                                        ddlCFList.SelectedIndexChanged += new EventHandler(this.ddlSelectedIndexChangedCF);
                                        ddlCFList.Attributes.Add("onchange", string.Concat(new object[]
                                        {
                                            "javascript:return ",
                                            base.ModuleId,
                                            "_CF(",
                                            customFieldInfo.CustomFieldID,
                                            ");"
                                        }));
                                        isDependencyPending = true;
                                    }
                                }
                                else
                                {
                                    // The parent value gave no child elements, so the list is
                                    // disabled.
                                    ddlCFList.Enabled = false;
                                    if (customFieldInfo.ShowLabel)
                                    {
                                        if (ddlCFList.Items.FindByValue("0") == null)
                                        {
                                            ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                                        }
                                    }
                                    else if (ddlCFList.Items.FindByValue("0") == null)
                                    {
                                        ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                                    }
                                }
                            }
                            else
                            {
                                // The parent has no pair in cfValueList or its value does not
                                // parse, so the child stays disabled and no group or item records
                                // are added.
                                ddlCFList.Enabled = false;
                                if (customFieldInfo.ShowLabel)
                                {
                                    if (ddlCFList.Items.FindByValue("0") == null)
                                    {
                                        ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                                    }
                                }
                                else if (ddlCFList.Items.FindByValue("0") == null)
                                {
                                    ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                                }
                            }
                        }
                    }
                    else
                    {
                        // A field that is not a child gets all its elements, regardless of other
                        // fields.
                        List<CFMultiElementInfo> cfMultiElementCollection = customFieldInfo.MultiControlElements_SingleValue(cultureCode);
                        if (cfMultiElementCollection.Any())
                        {
                            foreach (CFMultiElementInfo cfMultiElement in cfMultiElementCollection)
                            {
                                ddlCFList.Items.Add(new ListItem(cfMultiElement.Text, cfMultiElement.FieldElementID.ToString()));
                            }
                            int selectedCFMultiElementID = 0;
                            var selectedCFValue = cfValueList.Where(p => p.GetFirst() == customFieldInfo.CustomFieldID.ToString()).FirstOrDefault();
                            // Here the raw saved text is matched against item values, so it must
                            // equal a FieldElementID exactly; "07" parses but finds no item "7",
                            // and nothing is selected.
                            if (selectedCFValue != null && int.TryParse(selectedCFValue.GetSecond(), out selectedCFMultiElementID) && ddlCFList.Items.FindByValue(selectedCFValue.GetSecond()) != null)
                            {
                                ddlCFList.SelectedValue = selectedCFValue.GetSecond();
                            }
                            // A parent list is wired so that its children can be refilled on
                            // postback.
                            if (isParent)
                            {
                                ddlCFList.AutoPostBack = true;
                                ddlCFList.SelectedIndexChanged += new EventHandler(this.ddlSelectedIndexChangedCF);
                                ddlCFList.Attributes.Add("onchange", string.Concat(new object[]
                                {
                                    "javascript:return ",
                                    base.ModuleId,
                                    "_CF(",
                                    customFieldInfo.CustomFieldID,
                                    ");"
                                }));
                                isDependencyPending = true;
                            }
                        }
                        else
                        {
                            // An empty element set disables the list and leaves only the
                            // placeholder.
                            ddlCFList.Enabled = false;
                            if (customFieldInfo.ShowLabel)
                            {
                                if (ddlCFList.Items.FindByValue("0") == null)
                                {
                                    ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                                }
                            }
                            else if (ddlCFList.Items.FindByValue("0") == null)
                            {
                                ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                            }
                        }
                    }
                }
                else if (isChilde)
                {
                    ddlCFList.Enabled = false;
                    if (customFieldInfo.ShowLabel)
                    {
                        if (ddlCFList.Items.FindByValue("0") == null)
                        {
                            ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                        }
                    }
                    else if (ddlCFList.Items.FindByValue("0") == null)
                    {
                        ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                    }
                }
                else
                {
                    // A non-child list is filled with all its elements, and nothing is preselected
                    // in this case.
                    List<CFMultiElementInfo> cfMultiElementCollection = customFieldInfo.MultiControlElements_SingleValue(cultureCode);
                    if (cfMultiElementCollection.Any())
                    {
                        foreach (CFMultiElementInfo cfMultiElement in cfMultiElementCollection)
                        {
                            ddlCFList.Items.Add(new ListItem(cfMultiElement.Text, cfMultiElement.FieldElementID.ToString()));
                        }
                        if (isParent)
                        {
                            ddlCFList.AutoPostBack = true;
                            ddlCFList.SelectedIndexChanged += new EventHandler(this.ddlSelectedIndexChangedCF);
                            ddlCFList.Attributes.Add("onchange", string.Concat(new object[]
                            {
                                "javascript:return ",
                                base.ModuleId,
                                "_CF(",
                                customFieldInfo.CustomFieldID,
                                ");"
                            }));
                            isDependencyPending = true;
                        }
                    }
                    else
                    {
                        ddlCFList.Enabled = false;
                        if (customFieldInfo.ShowLabel)
                        {
                            if (ddlCFList.Items.FindByValue("0") == null)
                            {
                                ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                            }
                        }
                        else if (ddlCFList.Items.FindByValue("0") == null)
                        {
                            ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                        }
                    }
                }
            }
            else if (isChilde)
            {
                // On postback a child list is refilled from the hidden field
                // hfCFLastTriggerdByList, read directly from Request.Form by its UniqueID; if that
                // field was not posted, the list is disabled.
                if (base.Request.Form[hfCFLastTriggerdByList.UniqueID] != null)
                {
                    string lastTriggeredControl = base.Request.Form[hfCFLastTriggerdByList.UniqueID].ToString();
                    // The posted text is first checked for this field's prefix, e.g. "3_12_" for
                    // index 3 and field 12; without the prefix the list is disabled.
                    if (lastTriggeredControl.Contains(string.Concat(new object[] { controlIndex, "_", customFieldInfo.CustomFieldID, "_" })))
                    {
                        int selectedValue = 0;
                        // The text holds ':'-separated entries, and within an entry '~' separates
                        // the part starting with the prefix from the value, so an entry
                        // "3_12_ddl~45" yields 45.
                        string[] arrSplit = lastTriggeredControl.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        // Entries are matched by this control's prefix and only the first match
                        // is used. An entry that does not split into exactly two parts, or whose
                        // value does not parse, leaves selectedValue at 0.
                        var selectedIndex = Array.FindAll(arrSplit, delegate(string s)
                        {
                            return s.StartsWith(string.Concat(new object[] { controlIndex, "_", customFieldInfo.CustomFieldID, "_" }));
                        });
                        if (selectedIndex.Length > 0)
                        {
                            var selectedNVs = selectedIndex[0].Split("~".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            if (selectedNVs.Length == 2)
                            {
                                int.TryParse(selectedNVs[1], out selectedValue);
                            }
                        }

                        // A value of 0 means no matching entry or no usable value, the same as the
                        // placeholder, so the list is disabled.
                        if (selectedValue != 0)
                        {
                            // The posted value is passed to the numeric overload, also for a child
                            // with several parents, and the returned elements become the items.
                            List<CFMultiElementInfo> cfMultiElementCollection = customFieldInfo.MultiControlChildeElements(selectedValue, cultureCode);
                            if (cfMultiElementCollection.Any())
                            {
                                foreach (CFMultiElementInfo cfMultiElement in cfMultiElementCollection)
                                {
                                    ddlCFList.Items.Add(new ListItem(cfMultiElement.Text, cfMultiElement.FieldElementID.ToString()));
                                }
                                if (isParent)
                                {
                                    ddlCFList.AutoPostBack = true;
                                    ddlCFList.SelectedIndexChanged += new EventHandler(this.ddlSelectedIndexChangedCF);
                                    ddlCFList.Attributes.Add("onchange", string.Concat(new object[]
                                    {
                                        "javascript:return ",
                                        base.ModuleId,
                                        "_CF(",
                                        customFieldInfo.CustomFieldID,
                                        ");"
                                    }));
                                    isDependencyPending = true;
                                }
                            }
                            else
                            {
                                // No elements came back for that value, so the list is disabled
                                // with only the placeholder.
                                ddlCFList.Enabled = false;
                                if (customFieldInfo.ShowLabel)
                                {
                                    if (ddlCFList.Items.FindByValue("0") == null)
                                    {
                                        ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                                    }
                                }
                                else if (ddlCFList.Items.FindByValue("0") == null)
                                {
                                    ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                                }
                            }
                        }
                        else
                        {
                            ddlCFList.Enabled = false;
                            if (customFieldInfo.ShowLabel)
                            {
                                if (ddlCFList.Items.FindByValue("0") == null)
                                {
                                    ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                                }
                            }
                            else if (ddlCFList.Items.FindByValue("0") == null)
                            {
                                ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                            }
                        }
                    }
                    else
                    {
                        // The posted text does not mention this field, so the child stays
                        // disabled.
                        ddlCFList.Enabled = false;
                        if (customFieldInfo.ShowLabel)
                        {
                            if (ddlCFList.Items.FindByValue("0") == null)
                            {
                                ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                            }
                        }
                        else if (ddlCFList.Items.FindByValue("0") == null)
                        {
                            ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                        }
                    }
                }
                // On postback a field that is both child and parent is wired for autopostback here
                // in every case, even when it was left disabled above. Its own children can then
                // still be triggered. A handler already attached above is removed first, so it
                // runs once per change.
                if (isParent)
                {
                    ddlCFList.AutoPostBack = true;
                    ddlCFList.SelectedIndexChanged -= new EventHandler(this.ddlSelectedIndexChangedCF);
                    ddlCFList.SelectedIndexChanged += new EventHandler(this.ddlSelectedIndexChangedCF);
                    ddlCFList.Attributes.Add("onchange", string.Concat(new object[]
                    {
                        "javascript:return ",
                        base.ModuleId,
                        "_CF(",
                        customFieldInfo.CustomFieldID,
                        ");"
                    }));
                    isDependencyPending = true;
                }
            }
            else
            {
                // On postback a non-child list is rebuilt with all its elements, and no selection
                // is set here.
                List<CFMultiElementInfo> cfMultiElementCollection = customFieldInfo.MultiControlElements_SingleValue(cultureCode);
                if (cfMultiElementCollection.Any())
                {
                    foreach (CFMultiElementInfo cfMultiElement in cfMultiElementCollection)
                    {
                        ddlCFList.Items.Add(new ListItem(cfMultiElement.Text, cfMultiElement.FieldElementID.ToString()));
                    }
                    // Wiring is repeated on every postback because event handlers on dynamically
                    // created controls do not carry over between requests.
                    if (isParent)
                    {
                        ddlCFList.AutoPostBack = true;
                        ddlCFList.SelectedIndexChanged += new EventHandler(this.ddlSelectedIndexChangedCF);
                        ddlCFList.Attributes.Add("onchange", string.Concat(new object[]
                        {
                            "javascript:return ",
                            base.ModuleId,
                            "_CF(",
                            customFieldInfo.CustomFieldID,
                            ");"
                        }));
                        isDependencyPending = true;
                    }
                }
                else
                {
                    // An empty element set disables the list.
                    ddlCFList.Enabled = false;
                    if (customFieldInfo.ShowLabel)
                    {
                        if (ddlCFList.Items.FindByValue("0") == null)
                        {
                            ddlCFList.Items.Add(new ListItem(customFieldInfo.LabelValue, "0"));
                        }
                    }
                    else if (ddlCFList.Items.FindByValue("0") == null)
                    {
                        ddlCFList.Items.Add(new ListItem(Localization.GetString("DefaultItemText", this.LocalResourceFile), "0"));
                    }
                }
            }
            // The list goes into the second cell after the optional label, and the closing tags
            // finish the row opened at the start of the method.
            this.phCustomFields.Controls.Add(ddlCFList);
            this.phCustomFields.Controls.Add(new LiteralControl("</td></tr>"));
        }
    }
}
