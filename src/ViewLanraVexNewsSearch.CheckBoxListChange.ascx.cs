/*
 * Drives cascading custom-field filters: when a parent checkbox list or list box changes, the
 * handler reads the parent and field IDs from the sender's control ID and collects the selected
 * integer element IDs. It then fetches matching child elements from CustomFieldsDB and rebuilds
 * each dependent child control, keeping earlier picks that survive. It also shows or hides child
 * containers and replaces the matching search criterion in the shared customFieldItems list.
 * Controls are found in phCustomFields only by ID patterns built from SearchUtilities constants,
 * field IDs and ModuleId, so the code that creates them must use the same patterns. Two helpers
 * build type-check validators and currency strings.
 */
using DotNetNuke.Common;
using System.Linq;
using System;
using DotNetNuke.Security;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Search.Utilities;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using System.Web.UI.HtmlControls;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {

#region " protected event functions "

        /// <summary>
        /// Runs for both CheckBoxList and ListBox senders. It returns without changes for any other
        /// sender type or for an ID that does not yield two integers, and it skips any child
        /// control it cannot find. It depends on page state prepared elsewhere: allCFs for the
        /// field hierarchy, customFieldItems for the search criteria, cultureCode, and the controls
        /// already placed in phCustomFields.
        /// </summary>
        protected void cblSelectedIndexChangedCF(object sender, EventArgs e)
        {
            // Exactly one of the two as-casts below yields a non-null reference, and the later
            // null checks on cbl choose between the checkbox and list box paths.
            if (sender is CheckBoxList || sender is ListBox)
            {
                CheckBoxList cbl = sender as CheckBoxList;
                ListBox lb = sender as ListBox;
                if(cbl != null || lb != null)
                {
                    // parentCFID is the first ID segment and is reused as the prefix of every
                    // child control ID. senderCustomFieldID identifies the changed field and is
                    // the parent key used to look up its children in allCFs.
                    int parentCFID = 0, senderCustomFieldID = 0;
                    string[] arrSenderElements = null;
                    if(cbl != null)
                    {
                        // Split treats every character of CheckBoxListDataItems as a separator and
                        // drops empty pieces, so an ID of 5, separator, 12 yields the segments 5
                        // and 12 in that order.
                        arrSenderElements = cbl.ID.Split(SearchUtilities.CheckBoxListDataItems.ToCharArray(),                                                                                StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        arrSenderElements = lb.ID.Split(SearchUtilities.CheckBoxListDataItems.ToCharArray(),                                                                                StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Both leading segments must parse as integers, or the event is ignored and
                    // children and criteria stay untouched. With segments 5 and 12, parentCFID
                    // becomes 5 and senderCustomFieldID becomes 12.
                    if (arrSenderElements.Length > 1 && int.TryParse(arrSenderElements[0], out parentCFID) && int.TryParse(arrSenderElements[1], out senderCustomFieldID))
                    {
                        // feid is only a TryParse target. The parsed number is discarded and item
                        // values are kept as strings.
                        int feid = 0;
                        // childElementIDs accumulates the selected IDs joined by
                        // CheckBoxListDataItems. senderElementList prevents duplicates and also
                        // tells whether anything valid was picked.
                        string childElementIDs = "";
                        List<string> senderElementList = new List<string>();
                        if(cbl != null)
                        {
                            for (int i = 0; i < cbl.Items.Count; i++)
                            {
                                // Only selected items with integer values count, and each value
                                // counts once. Selecting items 3 and 7 builds 3, separator, 7,
                                // separator here.
                                if (cbl.Items[i].Selected && int.TryParse(cbl.Items[i].Value, out feid) && !senderElementList.Contains(cbl.Items[i].Value))
                                {
                                    senderElementList.Add(cbl.Items[i].Value);
                                    childElementIDs += cbl.Items[i].Value + SearchUtilities.CheckBoxListDataItems;
                                }
                            }
                        }
                        else
                        {
                            // Same collection for a ListBox sender, which can report several
                            // selected items when it allows multiple selection.
                            for (int i = 0; i < lb.Items.Count; i++)
                            {
                                if (lb.Items[i].Selected && int.TryParse(lb.Items[i].Value, out feid) && !senderElementList.Contains(lb.Items[i].Value))
                                {
                                    senderElementList.Add(lb.Items[i].Value);
                                    childElementIDs += lb.Items[i].Value + SearchUtilities.CheckBoxListDataItems;
                                }
                            }
                        }
                        // With no valid selection the handler goes to the final else, which
                        // empties and hides every direct child of the sender.
                        if (senderElementList.Any())
                        {
                            // Removes the last character so the list no longer ends with the
                            // separator appended after the final ID. The trimmed string serves
                            // both as the query argument and as the stored criterion value.
                            childElementIDs = childElementIDs.Remove(childElementIDs.Length - 1, 1);
                            // Only the first child field is fetched, and only to test whether the
                            // sender has any child at all. The returned rows are later matched to
                            // controls by their own CustomFieldID, so several child fields can be
                            // rebuilt from one query.
                            CustomFieldInfo childCFInfo = allCFs.Where(ec => ec.ParentCustomFieldID == senderCustomFieldID).FirstOrDefault();
                            List<CFMultiElementInfo> cfMultiElements = null;
                            if (childCFInfo != null)
                            {
                                // Fetches child elements for the selected parent element IDs in
                                // the current culture. The loop below fills one child control from
                                // consecutive rows that share a CustomFieldID, so all rows of a
                                // field need to be adjacent to land in the same rebuilt control.
                                cfMultiElements = CustomFieldsDB.GetMultiControlsElementsByParent(senderCustomFieldID, 0, 23, parentCFID, childElementIDs, cultureCode);
                                childCFInfo.MultiControlElementsByParent(parentCFID, childElementIDs, cultureCode);
                            }
                            // A null result (the sender has no child field) or an empty one falls
                            // to the else branch, which resets the child checkbox lists.
                            if (cfMultiElements != null && cfMultiElements.Any())
                            {
                                // i is also advanced inside the body, so each pass handles one run
                                // of rows belonging to a single child field rather than a single
                                // row.
                                for (int i = 0; i < cfMultiElements.Count; i++)
                                {
                                    CFMultiElementInfo element = cfMultiElements[i];
                                    // Child controls are named parentCFID, separator, child
                                    // CustomFieldID, child suffix. A failed cast to CheckBoxList
                                    // means the child may be a ListBox, which the else branch
                                    // handles.
                                    CheckBoxList cblChild = phCustomFields.FindControl(parentCFID + SearchUtilities.CheckBoxListDataItems + element.CustomFieldID + SearchUtilities.ChildCheckBoxListDataItems) as CheckBoxList;
                                    if (cblChild != null)
                                    {
                                        // The child's current picks are saved before the list is
                                        // cleared, so they can be reapplied if the same element
                                        // IDs come back.
                                        List<string> childSelectedElements = new List<string>();
                                        for (int cli = 0; cli < cblChild.Items.Count; cli++)
                                        {
                                            if (cblChild.Items[cli].Selected && int.TryParse(cblChild.Items[cli].Value, out feid) && !childSelectedElements.Contains(cblChild.Items[cli].Value))
                                            {
                                                childSelectedElements.Add(cblChild.Items[cli].Value);
                                            }
                                        }
                                        // Every found child is cleared, so its items afterwards
                                        // come only from the query rows.
                                        cblChild.Items.Clear();
                                        // A row with FieldElementID 0 leaves the child empty: the
                                        // control is disabled and its container hidden. The stored
                                        // criterion is still replaced below.
                                        if (element.FieldElementID == 0)
                                        {
                                            cblChild.Enabled = false;
                                            HtmlGenericControl divChildContainer = phCustomFields.FindControl(SearchUtilities.SarchContainerSpanController + element.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                            if (divChildContainer != null)
                                            {
                                                divChildContainer.Style[HtmlTextWriterStyle.Display] = "none";
                                            }
                                        }
                                        else
                                        {
                                            cblChild.Enabled = true;
                                            // Copies consecutive rows of the same child field into
                                            // the list and keeps i in step. For rows A1, A2, B1
                                            // starting at i 0, A1 and A2 are added and i reaches
                                            // 2. B1 differs, so i drops to 1, and the outer i++
                                            // returns it to 2 for B1. If the run reaches the end,
                                            // i ends at Count and the outer loop stops after its
                                            // increment.
                                            for (int cel = i; cel < cfMultiElements.Count; cel++)
                                            {
                                                if (element.CustomFieldID != cfMultiElements[cel].CustomFieldID)
                                                {
                                                    i--;
                                                    break;
                                                }
                                                i++;
                                                ListItem cblChildElement = new ListItem();
                                                // Checkbox captions are wrapped in a span with the
                                                // SearchCFElementCaption class. Each item carries
                                                // isParentCF set to false, marking it as a child
                                                // element in the rendered markup.
                                                cblChildElement.Text = "<span class=\"SearchCFElementCaption\">" + cfMultiElements[cel].Text + "</span>";
                                                cblChildElement.Value = cfMultiElements[cel].FieldElementID.ToString();
                                                cblChildElement.Attributes.Add("isParentCF", "false");
                                                cblChild.Items.Add(cblChildElement);
                                            }
                                            // Reselects saved values that still exist in the
                                            // rebuilt list. Saved values that no longer appear are
                                            // dropped, so a stale child pick does not survive a
                                            // parent change.
                                            if (childSelectedElements.Count > 0)
                                            {
                                                foreach (string cVal in childSelectedElements)
                                                {
                                                    foreach (ListItem cItem in cblChild.Items)
                                                    {
                                                        if (cItem.Value == cVal)
                                                        {
                                                            cItem.Selected = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // Shows the child's container and its validation span.
                                            // Both are found by the pattern SearchUtilities
                                            // prefix, field ID, ModuleIdLabel, ModuleId.
                                            HtmlGenericControl divContainer = phCustomFields.FindControl(SearchUtilities.SarchContainerSpanController + element.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                            if (divContainer != null)
                                            {
                                                divContainer.Style[HtmlTextWriterStyle.Display] = "inline-block";
                                            }
                                            HtmlGenericControl divValContainer = phCustomFields.FindControl(SearchUtilities.SarchValidationSpanController + element.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                            if (divValContainer != null)
                                            {
                                                divValContainer.Style[HtmlTextWriterStyle.Display] = "inline-block";
                                            }
                                        }
                                        // add or update search values
                                        for (int cFlSi = 0; cFlSi < customFieldItems.Count; cFlSi++)
                                        {
                                            // Removes at most one earlier CheckBoxList criterion
                                            // for this sender and child pair before the fresh one
                                            // is added, so repeated changes replace entries
                                            // instead of piling them up.
                                            if (customFieldItems[cFlSi].GetControlType() == CFControlType.CheckBoxList && customFieldItems[cFlSi].GetId() == senderCustomFieldID && customFieldItems[cFlSi].GetChildFieldId() == element.CustomFieldID )
                                            {
                                                customFieldItems.RemoveAt(cFlSi); break;
                                            }
                                        }
                                        // The criterion stores the sender's selected IDs, not the
                                        // child's, tagged with the child field ID. This also runs
                                        // when FieldElementID is 0.
                                        CustomFieldItem scf = new CustomFieldItem();
                                        scf.SetId(senderCustomFieldID);
                                        scf.SetValues(childElementIDs);
                                        scf.SetChildFieldId(element.CustomFieldID);
                                        scf.SetControlType(CFControlType.CheckBoxList);
                                        if (!customFieldItems.Contains(scf))
                                        {
                                            customFieldItems.Add(scf);
                                        }
                                    }
                                    else
                                    {
                                        // ListBox children follow the same steps under the same ID
                                        // pattern. Their items get plain text, with no caption
                                        // span or isParentCF attribute.
                                        ListBox lbChild = phCustomFields.FindControl(parentCFID + SearchUtilities.CheckBoxListDataItems + element.CustomFieldID + SearchUtilities.ChildCheckBoxListDataItems) as ListBox;
                                        if (lbChild != null)
                                        {
                                            List<string> childSelectedElements = new List<string>();
                                            for (int cli = 0; cli < lbChild.Items.Count; cli++)
                                            {
                                                if (lbChild.Items[cli].Selected && int.TryParse(lbChild.Items[cli].Value, out feid) && !childSelectedElements.Contains(lbChild.Items[cli].Value))
                                                {
                                                    childSelectedElements.Add(lbChild.Items[cli].Value);
                                                }
                                            }
                                            lbChild.Items.Clear();
                                            if (element.FieldElementID == 0)
                                            {
                                                lbChild.Enabled = false;
                                                HtmlGenericControl divChildContainer = phCustomFields.FindControl(SearchUtilities.SarchContainerSpanController + element.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                                if (divChildContainer != null)
                                                {
                                                    divChildContainer.Style[HtmlTextWriterStyle.Display] = "none";
                                                }
                                            }
                                            else
                                            {
                                                // Same run grouping as in the checkbox branch: i
                                                // ends on the last row of this child field, so the
                                                // outer increment moves on to the next field's rows.
                                                lbChild.Enabled = true;
                                                for (int cel = i; cel < cfMultiElements.Count; cel++)
                                                {
                                                    if (element.CustomFieldID != cfMultiElements[cel].CustomFieldID)
                                                    {
                                                        i--;
                                                        break;
                                                    }
                                                    i++;
                                                    ListItem lbChildElement = new ListItem();
                                                    lbChildElement.Text = cfMultiElements[cel].Text;
                                                    lbChildElement.Value = cfMultiElements[cel].FieldElementID.ToString();
                                                    lbChild.Items.Add(lbChildElement);
                                                }
                                                if (childSelectedElements.Count > 0)
                                                {
                                                    foreach (string cVal in childSelectedElements)
                                                    {
                                                        foreach (ListItem cItem in lbChild.Items)
                                                        {
                                                            if (cItem.Value == cVal)
                                                            {
                                                                cItem.Selected = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                HtmlGenericControl divContainer = phCustomFields.FindControl(SearchUtilities.SarchContainerSpanController + element.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                                if (divContainer != null)
                                                {
                                                    divContainer.Style[HtmlTextWriterStyle.Display] = "inline-block";
                                                }
                                                HtmlGenericControl divValContainer = phCustomFields.FindControl(SearchUtilities.SarchValidationSpanController + element.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                                if (divValContainer != null)
                                                {
                                                    divValContainer.Style[HtmlTextWriterStyle.Display] = "inline-block";
                                                }
                                            }
                                            // add or update search values
                                            for (int cFlSi = 0; cFlSi < customFieldItems.Count; cFlSi++)
                                            {
                                                // Entries are keyed with CFControlType.CheckBoxList
                                                // for ListBox children as well, so both kinds of
                                                // child share one criterion entry per sender and
                                                // child pair.
                                                if (customFieldItems[cFlSi].GetControlType() == CFControlType.CheckBoxList && customFieldItems[cFlSi].GetId() == senderCustomFieldID && customFieldItems[cFlSi].GetChildFieldId() == element.CustomFieldID )
                                                {
                                                    customFieldItems.RemoveAt(cFlSi); break;
                                                }
                                            }
                                            CustomFieldItem scf = new CustomFieldItem();
                                            scf.SetId(senderCustomFieldID);
                                            scf.SetValues(childElementIDs);
                                            scf.SetChildFieldId(element.CustomFieldID);
                                            scf.SetControlType(CFControlType.CheckBoxList);
                                            if (!customFieldItems.Contains(scf))
                                            {
                                                customFieldItems.Add(scf);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Reached when the sender has a selection but no child rows came
                                // back. Each child of the sender that is found as a CheckBoxList
                                // is passed to ResetChildFields, then hidden, emptied and
                                // disabled.
                                List<CustomFieldInfo> childCFAll = allCFs.Where(ccf => ccf.ParentCustomFieldID == senderCustomFieldID).ToList();
                                if (childCFAll.Any())
                                {
                                    foreach (CustomFieldInfo singlChCF in childCFAll)
                                    {
                                        CheckBoxList cblChild = phCustomFields.FindControl(parentCFID + SearchUtilities.CheckBoxListDataItems + singlChCF.CustomFieldID + SearchUtilities.ChildCheckBoxListDataItems) as CheckBoxList;
                                        if (cblChild != null)
                                        {
                                            ResetChildFields(singlChCF.CustomFieldID, parentCFID, CFControlType.CheckBoxList);
                                            HtmlGenericControl divChildContainer = phCustomFields.FindControl(SearchUtilities.SarchContainerSpanController + singlChCF.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                            if (divChildContainer != null)
                                            {
                                                divChildContainer.Style[HtmlTextWriterStyle.Display] = "none";
                                            }
                                            cblChild.Items.Clear();
                                            cblChild.Enabled = false;

                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached when nothing valid is selected in the sender. Every direct
                            // child, whether CheckBoxList or ListBox, is passed to
                            // ResetChildFields, has both its container and validation span hidden,
                            // and is emptied and disabled.
                            List<CustomFieldInfo> childCFAll = allCFs.Where(ccf => ccf.ParentCustomFieldID == senderCustomFieldID).ToList();
                            if (childCFAll.Any())
                            {
                                foreach (CustomFieldInfo singlChCF in childCFAll)
                                {
                                    CheckBoxList cblChild = phCustomFields.FindControl(parentCFID + SearchUtilities.CheckBoxListDataItems + singlChCF.CustomFieldID + SearchUtilities.ChildCheckBoxListDataItems) as CheckBoxList;
                                    if (cblChild != null)
                                    {
                                        ResetChildFields(singlChCF.CustomFieldID, parentCFID, CFControlType.CheckBoxList);
                                        HtmlGenericControl divChildContainer = phCustomFields.FindControl(SearchUtilities.SarchContainerSpanController + singlChCF.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                        if (divChildContainer != null)
                                        {
                                            divChildContainer.Style[HtmlTextWriterStyle.Display] = "none";
                                        }
                                        HtmlGenericControl divChildValContainer = phCustomFields.FindControl(SearchUtilities.SarchValidationSpanController + singlChCF.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                        if (divChildValContainer != null)
                                        {
                                            divChildValContainer.Style[HtmlTextWriterStyle.Display] = "none";
                                        }
                                        cblChild.Items.Clear();
                                        cblChild.Enabled = false;
                                    }
                                    else
                                    {
                                        // A child that is not a CheckBoxList is tried as a ListBox
                                        // under the same ID and reset the same way, with the
                                        // CheckBoxList type still passed to ResetChildFields.
                                        ListBox lbChild = phCustomFields.FindControl(parentCFID + SearchUtilities.CheckBoxListDataItems + singlChCF.CustomFieldID + SearchUtilities.ChildCheckBoxListDataItems) as ListBox;
                                        if (lbChild != null)
                                        {
                                            ResetChildFields(singlChCF.CustomFieldID, parentCFID, CFControlType.CheckBoxList); 
                                            HtmlGenericControl divChildContainer = phCustomFields.FindControl(SearchUtilities.SarchContainerSpanController + singlChCF.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                            if (divChildContainer != null)
                                            {
                                                divChildContainer.Style[HtmlTextWriterStyle.Display] = "none";
                                            }
                                            HtmlGenericControl divChildValContainer = phCustomFields.FindControl(SearchUtilities.SarchValidationSpanController + singlChCF.CustomFieldID + SearchUtilities.ModuleIdLabel + ModuleId) as HtmlGenericControl;
                                            if (divChildValContainer != null)
                                            {
                                                divChildValContainer.Style[HtmlTextWriterStyle.Display] = "none";
                                            }
                                            lbChild.Items.Clear();
                                            lbChild.Enabled = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

#endregion

#region " private functions "

        /// <summary>
        /// Returns a CompareValidator that only checks whether the input converts to a given data
        /// type, or null for any other validationType, so callers must null-check before adding it.
        /// All three variants share the ID CustomFieldIdContainer plus the field ID, so a field can
        /// hold only one validator per naming container. They also share the group vgSubmitForm
        /// plus ModuleId, so they run only for controls posting with that module's group.
        /// </summary>
        private Control CreateValidator(string validationType, CustomFieldInfo fieldInfo, string controlToValidate) {
            switch (validationType)
            {
                // Case labels must be compile-time constants, so these SearchUtilities members are
                // constant strings. String switch matching is ordinal and case-sensitive.
                case SearchUtilities.ValidationNumber:
                    CompareValidator cv = new CompareValidator();
                    cv.ID = SearchUtilities.CustomFieldIdContainer + fieldInfo.CustomFieldID;
                    cv.ControlToValidate = controlToValidate;
                    // Dynamic display reserves no space for the message until validation fails.
                    cv.Display = ValidatorDisplay.Dynamic;
                    cv.ErrorMessage = @"Invalid number!";
                    cv.SetFocusOnError = fieldInfo.ValidationFocusOnError;
                    // DataTypeCheck compares against no other value; it only confirms the text
                    // converts to Type. Here Type is Integer, so 12 passes and 12.5 fails. An
                    // empty box passes, as with every ASP.NET validator except
                    // RequiredFieldValidator.
                    cv.Operator = ValidationCompareOperator.DataTypeCheck;
                    cv.Type = ValidationDataType.Integer;
                    cv.ValidationGroup = "vgSubmitForm" + ModuleId.ToString();
                    return cv;
                case SearchUtilities.ValidationDecimal:
                    CompareValidator cvDouble = new CompareValidator();
                    cvDouble.ID = SearchUtilities.CustomFieldIdContainer + fieldInfo.CustomFieldID;
                    cvDouble.ControlToValidate = controlToValidate;
                    cvDouble.Display = ValidatorDisplay.Dynamic;
                    cvDouble.ErrorMessage = @"Invalid decimal number!";
                    cvDouble.SetFocusOnError = fieldInfo.ValidationFocusOnError;
                    cvDouble.Operator = ValidationCompareOperator.DataTypeCheck;
                    // Double conversion follows the current culture's decimal separator, so 12.5
                    // passes under a culture that uses a point.
                    cvDouble.Type = ValidationDataType.Double;
                    cvDouble.ValidationGroup = "vgSubmitForm" + ModuleId.ToString();
                    return cvDouble;
                case SearchUtilities.ValidationCurrency:
                    CompareValidator cvCurrency = new CompareValidator();
                    cvCurrency.ID = SearchUtilities.CustomFieldIdContainer + fieldInfo.CustomFieldID;
                    cvCurrency.ControlToValidate = controlToValidate;
                    cvCurrency.Display = ValidatorDisplay.Dynamic;
                    cvCurrency.ErrorMessage = @"Invalid currency!";
                    cvCurrency.SetFocusOnError = fieldInfo.ValidationFocusOnError;
                    cvCurrency.Operator = ValidationCompareOperator.DataTypeCheck;
                    cvCurrency.Type = ValidationDataType.Currency;
                    cvCurrency.ValidationGroup = "vgSubmitForm" + ModuleId.ToString();
                    return cvCurrency;
            }
            // Any other validationType ends here, including null, since a null string matches no
            // case. No validator is created.
            return null;
        }

        /// <summary>
        /// Uses the standard C format specifier under the current thread culture, so 1234.5 renders
        /// as $1,234.50 under en-US.
        /// </summary>
        private string FormatDecimal(decimal val, string cultureCode)
        {
            return val.ToString("C");
        }

#endregion
    }

}
