/*
 * Builds the multi-select list box for one search custom field and adds it to phCustomFields
 * inside a generated container element. AddCustomFieldControl2 first checks allCFs to settle
 * whether the field really acts as a parent or a child. It then fills the list from one of three
 * sources. These are the field's full element list, elements narrowed by parent values found in
 * PECFsList on an AJAX first load, or elements narrowed by parent values in the posted
 * hfCFLastTriggerdByList value on postback. Parent fields get auto-postback wired to
 * cblSelectedIndexChangedCF so their children can be refilled. Along the way it writes to the
 * shared elementGroups, customFieldItems, customFields and isFieldReset members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using DotNetNuke.Common.Utilities;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch : EvriRen.Modules.LanraVexNews.Library.Core.NewsBase, DotNetNuke.Entities.Modules.IActionable
    {        
               #region Render Cs
        /// <summary>
        /// Renders one custom field as a multi-select ListBox. PECFsList holds field-id/value pairs
        /// read with GetFirst and GetSecond. They are used both to find selected parent values and
        /// to preselect this field's own items. isFirstTimeFromAjax chooses whether a first,
        /// non-postback request restores those values or shows a plain list. The method may change
        /// customFieldInfo.IsParent and IsChilde in place, so later readers of the same object see
        /// the settled flags.
        /// </summary>
        private void AddCustomFieldControl2(CustomFieldInfo customFieldInfo, List<FieldValuePair> PECFsList, bool isFirstTimeFromAjax)
        {
            // Set only when at least one item was added to the list. At the end it decides whether
            // the wrapper gets the extra attribute used for empty lists.
            bool hasElements = false;
            ListBox listBox = new ListBox();
            // The ID joins controlIndex, a fixed string, the field id and another fixed string.
            // The same ID is later registered as the filter key in customFields. For postbacks it
            // must come out the same on each request.
            listBox.ID = controlIndex + StringTable.LocalizedStringTable.GetString(14) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(50);
            // Multiple selection lets one field carry several chosen values. Several PECFsList
            // pairs can then mark several items as selected.
            listBox.SelectionMode = ListSelectionMode.Multiple;
            // A field flagged as parent is demoted when no child in allCFs lists its
            // id. This keeps it from wiring an auto-postback that no child would react to. The
            // check is a substring test on ParentList, so it depends on how ParentList is written.
            if (customFieldInfo.IsParent && !allCFs.Any(field => field.IsChilde && field.ParentList.Contains(customFieldInfo.CustomFieldID.ToString())))
                customFieldInfo.IsParent = false;
            // These two values record how many parents a surviving child has. They choose between
            // the multi-parent and single-parent branches below. A childeSingleParentId of 0 means
            // no single parent was recorded.
            bool hasMultiParents = false;
            int childeSingleParentId = 0;
            if (customFieldInfo.IsChilde)
            {
                // Split with a char array breaks the string on any one of those characters, not on
                // the whole string. RemoveEmptyEntries drops the gaps left by leading, trailing or
                // doubled separators.
                string[] parentIdStr = customFieldInfo.ParentList.Split(StringTable.LocalizedStringTable.GetString(146).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (parentIdStr.Length > 0)
                {
                    var parentIdList = new List<int>();
                    foreach (string parentId in parentIdStr)
                        parentIdList.Add(Convert.ToInt32(parentId));
                    // Only fields in allCFs that are still flagged IsParent count as live parents
                    // of this child.
                    var existParent = allCFs.Where(field => parentIdList.Contains(field.CustomFieldID) && field.IsParent).ToList();
                    // With no live parent the field is demoted and handled as a plain field that
                    // shows its full element list.
                    if (existParent.Count == 0)
                        customFieldInfo.IsChilde = false;
                    else
                        if (parentIdStr.Length == 1)
                            childeSingleParentId = Convert.ToInt32(parentIdStr[0]);
                        else
                            hasMultiParents = true;
                }
                else
                    customFieldInfo.IsChilde = false;
            }
            // First request for the page. Postbacks are handled further down, using the posted
            // hidden field rather than PECFsList for children.
            if (!this.IsPostBack)
            {
                // On an AJAX first load, values already chosen in PECFsList are used to narrow
                // child lists and to reselect items.
                if (isFirstTimeFromAjax)
                {
                    if (customFieldInfo.IsChilde)
                    {
                        if (hasMultiParents)
                        {
                            // keyValue collects the values of one parent at a time and is reset
                            // for each parent. allKeyValues gathers the values of every parent and
                            // keeps its trailing separator.
                            string keyValue = string.Empty;
                            string allKeyValues = string.Empty;
                            int parentId = 0;
                            // This loops over every id in ParentList, including ids whose field is
                            // not a live parent. Such ids only contribute if PECFsList holds
                            // values for them.
                            foreach (string _parentIdStr in customFieldInfo.ParentList.Split(StringTable.LocalizedStringTable.GetString(146).ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                            {
                                // Pairs whose first part equals this parent's id string give that
                                // parent's selected values in their second part.
                                var existParents = PECFsList.Where(value => value.GetFirst() == _parentIdStr).ToList();
                                if (existParents.Any())
                                {
                                    keyValue = string.Empty;
                                    var keyValues = new List<int>();
                                    foreach (FieldValuePair existParent in existParents)
                                    {
                                        // Values that do not parse as int are skipped, and
                                        // keyValues drops repeats within one parent. For example,
                                        // pairs ("7","3"), ("7","3") and ("7","5") give keyValue
                                        // "3", separator, "5", separator. Repeats across different
                                        // parents are not removed from allKeyValues.
                                        if (int.TryParse(existParent.GetSecond(), out parentId) && !keyValues.Contains(parentId))
                                        {
                                            keyValues.Add(parentId);
                                            allKeyValues = allKeyValues + existParent.GetSecond() +
                                        StringTable.LocalizedStringTable.GetString(146);
                                            keyValue = keyValue + existParent.GetSecond() +
                                        StringTable.LocalizedStringTable.GetString(146);
                                        }
                                    }
                                    // A parent with no numeric value gets no group or item record.
                                    if (keyValue.Length > 0)
                                    {
                                        // Removes one character, the separator appended after the
                                        // last value. This assumes the separator string is a
                                        // single character.
                                        keyValue = keyValue.Remove(keyValue.Length - 1, 1);
                                        // The record pairs a parent id with its joined values. It
                                        // is added to elementGroups only when Contains finds no
                                        // equal record already there, so repeated calls do not
                                        // pile up duplicates.
                                        var elementGroup = new ElementGroupRecord();
                                        elementGroup.SetId(Convert.ToInt32(_parentIdStr));
                                        elementGroup.SetValues(keyValue);
                                        elementGroup.SetControlType(CFControlType.CheckBoxList);
                                        if (!this.elementGroups.Contains(elementGroup))
                                            this.elementGroups.Add(elementGroup);

                                        // This record ties the parent id (SetId) to this child's
                                        // CustomFieldID (SetChildFieldId) together with the joined
                                        // parent values.
                                        var customFieldItem = new CustomFieldItem();
                                        customFieldItem.SetId(Convert.ToInt32(_parentIdStr));
                                        customFieldItem.SetValues(keyValue);
                                        customFieldItem.SetChildFieldId(customFieldInfo.CustomFieldID);
                                        customFieldItem.SetControlType(CFControlType.CheckBoxList);
                                        if (!this.customFieldItems.Contains(customFieldItem))
                                            this.customFieldItems.Add(customFieldItem);
                                    }
                                }
                            }
                            // If no parent had a numeric selected value, no items are added. The
                            // list then stays empty and the wrapper is marked as empty.
                            if (allKeyValues.Length > 0)
                            {
                                // All parents' values are passed together, still ending in a
                                // separator, to get the child elements that belong to any of them.
                                var multiElements1 = customFieldInfo.MultiControlElements_MultiParents_MultiValue(allKeyValues, this.cultureCode);
                                if (multiElements1.Any())
                                {
                                    foreach (CFMultiElementInfo multiElement in multiElements1)
                                    {
                                        // Each item shows the element text and carries
                                        // FieldElementID as its value. Preselection below compares
                                        // against that value.
                                        listBox.Items.Add(new ListItem()
                                        {
                                            Text = multiElement.Text,
                                            Value = multiElement.FieldElementID.ToString()
                                        });
                                    }
                                    // Pairs whose first part is this field's own id name the
                                    // element ids that were already chosen in it.
                                    var multiSelected = PECFsList.Where(value => value.GetFirst() == customFieldInfo.CustomFieldID.ToString()).ToList();
                                    if (multiSelected.Any())
                                    {
                                        // For each chosen value the first item with an equal value
                                        // is selected and the inner loop stops. A value that
                                        // matches no item is ignored.
                                        foreach (FieldValuePair multi in multiSelected)
                                        {
                                            foreach (ListItem item in listBox.Items)
                                            {
                                                if (item.Value == multi.GetSecond())
                                                {
                                                    item.Selected = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // A child that is also a parent posts back on change so its
                                    // own children can be refilled by cblSelectedIndexChangedCF.
                                    // It also gets an extra attribute built from ModuleId and the
                                    // field id.
                                    if (customFieldInfo.IsParent)
                                    {
                                        listBox.AutoPostBack = true;
                                        listBox.SelectedIndexChanged += new EventHandler(cblSelectedIndexChangedCF);
                                        listBox.Attributes.Add(StringTable.LocalizedStringTable.GetString(974),
                                                StringTable.LocalizedStringTable.GetString(1152) + ModuleId +
                            StringTable.LocalizedStringTable.GetString(1046) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1070));
                                        // Raises the shared isFieldReset flag whenever a parent
                                        // list is wired for postback.
                                        isFieldReset = true;
                                    }
                                    hasElements = true;
                                }
                            }
                        }
                        else
                        {

                            // Single-parent path. Only pairs for childeSingleParentId are read,
                            // and the values are joined and trimmed the same way as in the
                            // multi-parent loop.
                            string keyValue = "";

                            var existParents = PECFsList.Where(value => value.GetFirst() == childeSingleParentId.ToString()).ToList();
                            if (existParents.Any())
                            {
                                var keyValues = new List<int>();
                                int parentId = 0;
                                foreach (FieldValuePair existParent in existParents)
                                {
                                    if (int.TryParse(existParent.GetSecond(), out parentId) && !keyValues.Contains(parentId))
                                    {
                                        keyValues.Add(parentId);
                                        keyValue = keyValue + existParent.GetSecond() +
                                    StringTable.LocalizedStringTable.GetString(146);
                                    }
                                }
                                if (keyValue.Length > 0)
                                {
                                    // Unlike the multi-parent path, the trimmed string is also
                                    // what gets passed to
                                    // MultiControlElements_MultiParents_MultiValue below, with no
                                    // trailing separator.
                                    keyValue = keyValue.Remove(keyValue.Length - 1, 1);
                                    var elementGroup = new ElementGroupRecord();
                                    elementGroup.SetId(childeSingleParentId);
                                    elementGroup.SetValues(keyValue);
                                    elementGroup.SetControlType(CFControlType.CheckBoxList);
                                    if (!this.elementGroups.Contains(elementGroup))
                                        this.elementGroups.Add(elementGroup);

                                    // Stores the same link between this child's CustomFieldID and
                                    // its single parent's values as the multi-parent path does.
                                    var customFieldItem = new CustomFieldItem();
                                    customFieldItem.SetId(childeSingleParentId);
                                    customFieldItem.SetValues(keyValue);
                                    customFieldItem.SetChildFieldId(customFieldInfo.CustomFieldID);
                                    customFieldItem.SetControlType(CFControlType.CheckBoxList);
                                    if (!this.customFieldItems.Contains(customFieldItem))
                                        this.customFieldItems.Add(customFieldItem);

                                    // Items are looked up only when the parent had at least one
                                    // numeric value. Otherwise the child list stays empty.
                                    var multiElements1 = customFieldInfo.MultiControlElements_MultiParents_MultiValue(keyValue, this.cultureCode);
                                    if (multiElements1.Any())
                                    {
                                        foreach (CFMultiElementInfo multiElement in multiElements1)
                                        {
                                            listBox.Items.Add(new ListItem()
                                            {
                                                Text = multiElement.Text,
                                                Value = multiElement.FieldElementID.ToString()
                                            });
                                        }
                                        // Restores this field's own chosen items from PECFsList.
                                        // Each value selects at most the first matching item.
                                        var multiSelected = PECFsList.Where(value => value.GetFirst() == customFieldInfo.CustomFieldID.ToString()).ToList();
                                        if (multiSelected.Any())
                                        {
                                            foreach (FieldValuePair multi in multiSelected)
                                            {
                                                foreach (ListItem item in listBox.Items)
                                                {
                                                    if (item.Value == multi.GetSecond())
                                                    {
                                                        item.Selected = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // Same parent wiring as in the multi-parent path, applied
                                        // when this single-parent child is itself a parent.
                                        if (customFieldInfo.IsParent)
                                        {
                                            listBox.AutoPostBack = true;
                                            listBox.SelectedIndexChanged += new EventHandler(cblSelectedIndexChangedCF);
                                            listBox.Attributes.Add(StringTable.LocalizedStringTable.GetString(974),
                                                    StringTable.LocalizedStringTable.GetString(1152) + ModuleId +
                                StringTable.LocalizedStringTable.GetString(1046) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1070));
                                            isFieldReset = true;
                                        }
                                        hasElements = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-child on an AJAX first load shows its full element list for
                        // cultureCode and then restores its chosen items.
                        var multiElements1 = customFieldInfo.MultiControlElements_MultiValue(this.cultureCode);
                        if (multiElements1.Any())
                        {
                            foreach (CFMultiElementInfo multiElement in multiElements1)
                            {
                                listBox.Items.Add(new ListItem()
                                {
                                    Text = multiElement.Text,
                                    Value = multiElement.FieldElementID.ToString()
                                });
                            }
                            var multiSelected = PECFsList.Where(value => value.GetFirst() == customFieldInfo.CustomFieldID.ToString()).ToList();
                            if (multiSelected.Any())
                            {
                                foreach (FieldValuePair multi in multiSelected)
                                {
                                    foreach (ListItem item in listBox.Items)
                                    {
                                        if (item.Value == multi.GetSecond())
                                        {
                                            item.Selected = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Parent fields post back on change so the dependent child lists can
                            // be rebuilt.
                            if (customFieldInfo.IsParent)
                            {
                                listBox.AutoPostBack = true;
                                listBox.SelectedIndexChanged += new EventHandler(cblSelectedIndexChangedCF);
                                listBox.Attributes.Add(StringTable.LocalizedStringTable.GetString(974),
                                        StringTable.LocalizedStringTable.GetString(1152) + ModuleId +
                            StringTable.LocalizedStringTable.GetString(1046) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1070));
                                isFieldReset = true;
                            }
                            hasElements = true;
                        }
                    }
                }
                else if (!customFieldInfo.IsChilde)
                {
                    // Unlike the AJAX path, no selections from PECFsList are applied here.
                    var multiElements1 = customFieldInfo.MultiControlElements_MultiValue(this.cultureCode);
                    if (multiElements1.Any())
                    {
                        foreach (CFMultiElementInfo multiElement in multiElements1)
                        {
                            listBox.Items.Add(new ListItem()
                            {
                                Text = multiElement.Text,
                                Value = multiElement.FieldElementID.ToString()
                            });
                        }
                        if (customFieldInfo.IsParent)
                        {
                            listBox.AutoPostBack = true;
                            listBox.SelectedIndexChanged += new EventHandler(cblSelectedIndexChangedCF);
                            listBox.Attributes.Add(StringTable.LocalizedStringTable.GetString(974),
                                    StringTable.LocalizedStringTable.GetString(1152) + ModuleId +
                        StringTable.LocalizedStringTable.GetString(1046) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1070));
                            isFieldReset = true;
                        }
                        hasElements = true;
                    }
                }
            }
            else if (customFieldInfo.IsChilde)
            {
                // If the hidden field was not posted, no items are added. Only the parent wiring
                // further down can still apply.
                if (this.Request.Form[this.hfCFLastTriggerdByList.UniqueID] != null)
                {
                    string lastParentId = this.Request.Form[this.hfCFLastTriggerdByList.UniqueID].ToString();
                    // The posted string must contain a marker built from controlIndex, a fixed
                    // string and this field's id. Otherwise the posted data does not concern this
                    // child and the list stays empty.
                    if (lastParentId.Contains(controlIndex + StringTable.LocalizedStringTable.GetString(14) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1078)))
                    {
                        int pId = 0;
                        string allKeyValues = "";
                        // The posted string is cut into segments on any of the separator
                        // characters. Only segments that contain this field's id followed by its
                        // marker are kept.
                        string[] selected_SplitdKeyValues_SCF_ = lastParentId.Split(StringTable.LocalizedStringTable.GetString(1088).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        string[] selected_SCF_ = Array.FindAll(selected_SplitdKeyValues_SCF_, segment => segment.Contains(StringTable.LocalizedStringTable.GetString(14) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1094)));
                        if (selected_SCF_.Length > 0)
                        {
                            // Only the first matching segment is used. It must split into exactly
                            // two parts, and the second part holds the parent values.
                            string[] selected_SCF_SPlited_ = selected_SCF_[0].Split(StringTable.LocalizedStringTable.GetString(1094).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            if (selected_SCF_SPlited_.Length == 2)
                            {
                                string[] keyValues = selected_SCF_SPlited_[1].Split(StringTable.LocalizedStringTable.GetString(146).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                foreach (var selected_KeyValue_SCF_ in keyValues)
                                {
                                    // Values that parse as int are appended with a trailing
                                    // separator, and the rest are skipped. Repeated values are not
                                    // removed here.
                                    if (int.TryParse(selected_KeyValue_SCF_, out pId))
                                    {
                                        allKeyValues = allKeyValues + pId.ToString() + StringTable.LocalizedStringTable.GetString(146);
                                    }
                                }
                            }
                        }
                        if (allKeyValues.Length > 0)
                        {
                            // Child elements are fetched for the posted parent values, and
                            // selections are then restored from PECFsList as in the first-load
                            // paths.
                            var multiElements1 = customFieldInfo.MultiControlElements_MultiParents_MultiValue(allKeyValues, this.cultureCode);
                            if (multiElements1.Any())
                            {
                                foreach (CFMultiElementInfo multiElement in multiElements1)
                                {
                                    listBox.Items.Add(new ListItem()
                                    {
                                        Text = multiElement.Text,
                                        Value = multiElement.FieldElementID.ToString()
                                    });
                                }
                                var multiElements = customFieldInfo.MultiControlElements_MultiValue(this.cultureCode);
                                var multiSelected = PECFsList.Where(value => value.GetFirst() == customFieldInfo.CustomFieldID.ToString()).ToList();
                                if (multiSelected.Any())
                                {
                                    foreach (FieldValuePair multi in multiSelected)
                                    {
                                        foreach (ListItem item in listBox.Items)
                                        {
                                            if (item.Value == multi.GetSecond())
                                            {
                                                item.Selected = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Handler and postback are set here. The attribute and the
                                // postback for every posted-back child parent are added in the
                                // block below.
                                if (customFieldInfo.IsParent)
                                {
                                    listBox.AutoPostBack = true;
                                    listBox.SelectedIndexChanged += new EventHandler(cblSelectedIndexChangedCF);
                                    isFieldReset = true;
                                }
                                hasElements = true;
                            }
                        }
                    }
                }
                // This runs for every child posted back, with or without items, so a parent child
                // always keeps its auto-postback. A handler already attached by the branch above
                // is removed first, so cblSelectedIndexChangedCF runs once per change.
                if (customFieldInfo.IsParent)
                {
                    listBox.AutoPostBack = true;
                    listBox.SelectedIndexChanged -= new EventHandler(cblSelectedIndexChangedCF);
                    listBox.SelectedIndexChanged += new EventHandler(cblSelectedIndexChangedCF);
                    listBox.Attributes.Add(StringTable.LocalizedStringTable.GetString(974),
                            StringTable.LocalizedStringTable.GetString(1152) + ModuleId +
                StringTable.LocalizedStringTable.GetString(1046) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1070));
                    isFieldReset = true;
                }
            }
            else
            {
                var multiElements1 = customFieldInfo.MultiControlElements_MultiValue(this.cultureCode);
                if (multiElements1.Any())
                {
                    foreach (CFMultiElementInfo multiElement in multiElements1)
                    {
                        listBox.Items.Add(new ListItem()
                        {
                            Text = multiElement.Text,
                            Value = multiElement.FieldElementID.ToString()
                        });
                    }
                    // Same parent wiring as on first load, so each change posts back and refreshes
                    // dependent lists.
                    if (customFieldInfo.IsParent)
                    {
                        listBox.AutoPostBack = true;
                        listBox.SelectedIndexChanged += new EventHandler(cblSelectedIndexChangedCF);
                        listBox.Attributes.Add(StringTable.LocalizedStringTable.GetString(974),
                                StringTable.LocalizedStringTable.GetString(1152) + ModuleId +
                    StringTable.LocalizedStringTable.GetString(1046) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(1070));
                        isFieldReset = true;
                    }
                    hasElements = true;
                }
            }

            // The wrapper element's ID joins fixed strings, the field id and ModuleId. This keeps
            // it distinct per field and per module instance on the page.
            var multiField = new HtmlGenericControl(StringTable.LocalizedStringTable.GetString(1204));
            multiField.ID = StringTable.LocalizedStringTable.GetString(246) + customFieldInfo.CustomFieldID + StringTable.LocalizedStringTable.GetString(260) + ModuleId;
            // An attribute value that includes the field's Token is added to the wrapper.
            multiField.Attributes.Add(StringTable.LocalizedStringTable.GetString(186), StringTable.LocalizedStringTable.GetString(1676) + customFieldInfo.Token);
            // Only a list with no items gets this extra attribute on the wrapper. This covers
            // children with no selected parent values and fields with no elements.
            if (!hasElements)
            {
                multiField.Attributes.Add(StringTable.LocalizedStringTable.GetString(688), StringTable.LocalizedStringTable.GetString(1270));
            }
            // Fixed markup is placed before the list box, with its closing counterpart added after
            // it, so the box sits between the two literals.
            multiField.Controls.Add(new LiteralControl(StringTable.LocalizedStringTable.GetString(1728)));
            multiField.Controls.Add(listBox);
            // The filter is registered even when the list is empty. It uses the list box ID, the
            // label only when ShowLabel is set, and DropDownMulti with CheckboxListNoExpand as the
            // type and view settings.
            this.customFields.Add(new CustomFieldFilter(listBox.ID, customFieldInfo.ShowLabel ? customFieldInfo.LabelValue : null, CFControlType.DropDownMulti, EvriRen.Modules.LanraVexNews.CustomFields.MultiElementSearchViewType.CheckboxListNoExpand));
            multiField.Controls.Add(new LiteralControl(StringTable.LocalizedStringTable.GetString(1586)));
            // Wrappers are appended to phCustomFields in the order this method is called for each
            // field.
            phCustomFields.Controls.Add(multiField);
        }

        #endregion

    }
}
