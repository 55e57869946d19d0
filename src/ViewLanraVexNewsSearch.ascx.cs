/*
 * Drives the cascading custom-field drop-downs of a news search control: when a drop-down in a
 * layout row changes, the lists that depend on it are either refilled from the database or emptied
 * and disabled. Each drop-down's ID holds its layout row and custom field ID, and allCFs gives the
 * dependency links through ParentCustomFieldID. ddlSelectedIndexChangedCF rebuilds the dependent
 * lists and keeps the shared customFieldItems filter list in step, calling ResetChildFields to
 * clear deeper dependents recursively. Small helpers wrap searchSettings and test how a culture
 * writes the number zero.
 */
using DotNetNuke.Entities.Modules;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Library.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Web.UI.HtmlControls;

namespace EvriRen.Modules.LanraVexNews.Search {

    #region controls

    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable {

        #region page controls

        protected PlaceHolder phincludeAutoComplete;
        protected Literal litSettingsInfo;
        protected PlaceHolder phincludeParentDDLJavaScript;
        protected Literal litIncludeDatePickerJavaScript;
        protected HiddenField hfParenSelectedValue;
        /// <summary>
        /// The change handler acts only when this value parses to the sender's custom field ID; an
        /// empty value makes it do nothing.
        /// </summary>
        protected HiddenField hfLastSelectedIndexChanged;
        protected HiddenField hfCFLastTriggerdByList;
        /// <summary>
        /// Container searched by ID for the custom-field controls, named
        /// "{layoutRowID}_{customFieldID}_ddl" for drop-downs and "{layoutRowID}_{customFieldID}_0"
        /// for checkbox lists.
        /// </summary>
        protected PlaceHolder phCustomFields;
        protected Panel pnlAdvancedSearch;
        protected TextBox tbSearchText;
        protected RequiredFieldValidator rfvtbSearchText;
        protected HtmlGenericControl pnlSearchBoxValue;
        protected LinkButton btnSearch;
        protected Panel pnlSimpleSearch;
        protected UpdatePanel upSearch;
        protected Literal litSearchByLetter;
        protected Label lblMessage;

        #endregion

        #region declarations

        private bool isModuleVisible;
        private string ExtraQuery;
        private string cultureCode;
        private bool isAdvancedMode;
        private int socialGroupId;
        private int socialUserId;
        private bool hasSocialQuery;
        private bool isSearchExecuted;
        private bool isCategoryFilterEnabled;
        private string socialQueryString;
        private bool isSortAscending;
        /// <summary>
        /// Dependency table for the cascade: a field whose ParentCustomFieldID equals another
        /// field's ID is refilled or cleared when that other field changes.
        /// </summary>
        private List<CustomFieldInfo> allCFs = new List<CustomFieldInfo>();
        private int displayResultsModuleId;
        private int resultsTabId;
        private int resultsModuleId;
        private int pageSize;
        private int totalItemCount;
        /// <summary>
        /// Supplies the localized "NoneSpecifiedText" placeholder, read from LocalResourceFile,
        /// that is added with value "-1" when a rebuilt list lacks one.
        /// </summary>
        private ResourceManager resourceManager = new ResourceManager();
        private Nullable<int> pendingItemId = null;
        private PermissionsController.Permissions modulePermissions;
        private SettingsController.NewsPortalSettings newsPortalSettings;
        private SettingsController.NewsModuleSettings moduleSettings;
        protected string MainDivClass = "E_DNN_ns";
        private int controlIndex;
        private List<FilterItem> filterItems;
        private List<DateFieldItem> dateRanges;
        private List<ElementGroupRecord> elementGroups;
        private bool isDependencyPending;
        private bool isFieldReset;
        private List<CustomFieldFilter> customFields;
        private List<CategoryItem> categoryItems;
        private int selectedCategoryId;
        private ControlLocator controlLocator;

        #region search params

        /// <summary>
        /// Filter entries built from the cascade, each keyed by control type, sender field ID and
        /// child field ID; the handler and ResetChildFields add and remove entries here.
        /// </summary>
        private List<CustomFieldItem> customFieldItems = new List<CustomFieldItem>();

        private SearchController.SearchSettings searchSettings;

        #endregion

        #endregion

        #region events

        /// <summary>
        /// Handles a change in a custom-field drop-down. An empty or "-1" selection empties and
        /// disables every dependent list. Any other selection loads the dependent elements for the
        /// chosen value and rebuilds each dependent drop-down from them. If nothing comes back, the
        /// dependents are emptied as in the first case.
        /// </summary>
        protected void ddlSelectedIndexChangedCF(object sender, EventArgs e) {
            if (sender is DropDownList) {
                DropDownList ddl = sender as DropDownList;
                if (ddl != null) {
                    int layoutRowID = 0;
                    int senderCustomFieldID = 0;
                    // For an ID such as "3_12_ddl" the split gives ["3", "12", "ddl"], so
                    // layoutRowID is 3 and senderCustomFieldID is 12.
                    string[] idSplit = ddl.ID.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // If the ID does not yield two integers, or the hidden field names another
                    // field, the event changes nothing.
                    if (idSplit.Length > 1 &&
                        int.TryParse(idSplit[0], out layoutRowID) &&
                        int.TryParse(idSplit[1], out senderCustomFieldID) &&
                        hfLastSelectedIndexChanged.Value != "" &&
                        Convert.ToInt32(hfLastSelectedIndexChanged.Value) == senderCustomFieldID
                      ) {
                        // "-1" is the value of the placeholder item, so it counts the same as no
                        // selection.
                        if (String.IsNullOrEmpty(ddl.SelectedValue) || ddl.SelectedValue == "-1") {
                           
                            // Despite the name, parentCFs holds the fields that depend on the
                            // sender, since their ParentCustomFieldID is the sender's ID.
                            List<CustomFieldInfo> parentCFs = allCFs.Where(p => p.ParentCustomFieldID == senderCustomFieldID).ToList();
                            if (parentCFs.Any()) {
                                foreach (CustomFieldInfo parent in parentCFs) {
                                    DropDownList parentDDL = phCustomFields.FindControl((layoutRowID) + "_" + (parent.CustomFieldID) + "_ddl") as DropDownList;
                                    if (parentDDL != null) {
                                        // Clearing the deeper levels first means no grandchild
                                        // keeps values that its emptied list no longer supports.
                                        this.ResetChildFields(parent.CustomFieldID, layoutRowID, CFControlType.DropDownList);
                                        // The placeholder is fetched before Clear so the same item
                                        // can be added back. If there is none, the list is left
                                        // fully empty here, unlike the rebuild branch below, which
                                        // adds a "NoneSpecifiedText" item.
                                        ListItem selectLI = parentDDL.Items.FindByValue("-1");
                                        if (selectLI != null) {
                                            parentDDL.Items.Clear();
                                            parentDDL.Items.Add(selectLI);
                                        } else {
                                            parentDDL.Items.Clear();
                                        }
                                        parentDDL.Enabled = false;
                                    }
                                }
                            }
                        } else {
                            CustomFieldInfo currentCF = allCFs.Where(p => p.CustomFieldID == senderCustomFieldID).FirstOrDefault();

                            List<CFMultiElementInfo> children = null;
                            if (currentCF != null) {
                                // Looks up the dependent elements for the sender, this layout row,
                                // the chosen value and the current culture; the arguments 0 and 23
                                // are passed as they stand. The query runs only when the sender is
                                // present in allCFs.
                                children = CustomFieldsDB.GetMultiControlsElementsByParent(senderCustomFieldID, 0, 23, layoutRowID, ddl.SelectedValue, cultureCode);
                            }
                            if (children != null && children.Any()) {

                                string selectedChildID = string.Empty;
                               
                                // The returned list is read as runs of consecutive entries that
                                // share a CustomFieldID. The inner loop moves i by hand, so each
                                // run fills one drop-down.
                                for (int i = 0; i < children.Count; i++) {
                                    CFMultiElementInfo currentCustomField = children[i];
                                    DropDownList childDDL = phCustomFields.FindControl((layoutRowID) + "_" + (currentCustomField.CustomFieldID) + "_ddl") as DropDownList;
                                    if (childDDL != null) {
                                        // The previous choice is saved before the list is rebuilt
                                        // so it can be restored if the new elements still contain
                                        // it.
                                        selectedChildID = childDDL.SelectedValue;
                                        ListItem selectLI = childDDL.Items.FindByValue("-1");
                                        if (selectLI != null) {
                                            childDDL.Items.Clear();
                                            childDDL.Items.Add(selectLI);
                                        } else {
                                            childDDL.Items.Clear();
                                            // Makes sure every rebuilt list starts with a "-1"
                                            // placeholder, which the checks further down treat as
                                            // "nothing chosen".
                                            childDDL.Items.Add(new ListItem(resourceManager.GetString("NoneSpecifiedText", this.LocalResourceFile), "-1"));
                                        }
                                        // A FieldElementID of 0 leaves the drop-down holding only
                                        // its placeholder and disabled.
                                        if (currentCustomField.FieldElementID == 0) {
                                            childDDL.Enabled = false;
                                        } else {
                                            childDDL.Enabled = true;
                                            // Adds items while the CustomFieldID matches. Example:
                                            // children [A(5), A(6), B(7)] with i = 0 adds 5 and 6
                                            // and moves i to 2. At B, i drops back to 1 and the
                                            // loop breaks, so the outer i++ lands on B. When a run
                                            // reaches the end, i goes past Count and the outer
                                            // loop stops.
                                            for (int j = i; j < children.Count; j++) {
                                                if (currentCustomField.CustomFieldID != children[j].CustomFieldID) {
                                                    i = i - 1;
                                                    break;
                                                } else {
                                                    i = i + 1;
                                                    childDDL.Items.Add(new ListItem(children[j].Text, children[j].FieldElementID.ToString()));
                                                }
                                            }
                                            // Restores the earlier selection only if that value
                                            // exists among the new items; otherwise the
                                            // placeholder stays selected.
                                            if (childDDL.Items.FindByValue(selectedChildID) != null) {
                                                childDDL.SelectedValue = selectedChildID;
                                            }
                                        }
                                         
                                        // Only one (drop-down, sender, child) entry is kept in
                                        // customFieldItems: the old one is removed before the new
                                        // one is added. Its value is the selected value of the
                                        // sender, which must parse as an int.
                                        for (int k = 0; k < customFieldItems.Count; k++) {
                                            if (customFieldItems[k].GetControlType() == CFControlType.DropDownList &&
                                                customFieldItems[k].GetId() == senderCustomFieldID &&
                                                customFieldItems[k].GetChildFieldId() == currentCustomField.CustomFieldID
                                               ) {
                                                customFieldItems.RemoveAt(k);
                                                break;
                                            }
                                        }
                                        CustomFieldItem senderCustomField = new CustomFieldItem();
                                        senderCustomField.SetId(senderCustomFieldID);
                                        senderCustomField.SetValue(Convert.ToInt32(ddl.SelectedValue));
                                        senderCustomField.SetChildFieldId(currentCustomField.CustomFieldID);
                                        senderCustomField.SetControlType(CFControlType.DropDownList);
                                        if (!customFieldItems.Contains(senderCustomField)) {
                                            customFieldItems.Add(senderCustomField);
                                        }
                                        // When the rebuilt child has no real selection, the
                                        // child's own dependents are emptied and disabled as well.
                                        if (String.IsNullOrEmpty(childDDL.SelectedValue) || childDDL.SelectedValue == "-1") {
                                            List<CustomFieldInfo> childParentCFs = allCFs.Where(p => p.ParentCustomFieldID == currentCustomField.CustomFieldID).ToList();
                                            if (childParentCFs.Any()) {
                                                foreach (CustomFieldInfo parent in childParentCFs) {
                                                    DropDownList parentDDL = phCustomFields.FindControl((layoutRowID) + "_" + (parent.CustomFieldID) + "_ddl") as DropDownList;
                                                    if (parentDDL != null) {
                                                        this.ResetChildFields(parent.CustomFieldID, layoutRowID, CFControlType.DropDownList);
                                                        ListItem parentSelectLI = parentDDL.Items.FindByValue("-1");
                                                        if (parentSelectLI != null) {
                                                            parentDDL.Items.Clear();
                                                            parentDDL.Items.Add(parentSelectLI);
                                                        } else {
                                                            parentDDL.Items.Clear();
                                                            parentDDL.Items.Add(new ListItem(resourceManager.GetString("NoneSpecifiedText", this.LocalResourceFile), "-1"));
                                                        }
                                                        parentDDL.Enabled = false;
                                                        // Removes again the sender/child entry added just
                                                        // above, so an unset child leaves no filter for this
                                                        // pair. The loop runs only for dependents whose
                                                        // drop-down was found, and the break stops it after
                                                        // the first match.
                                                        for (int j = 0; j < customFieldItems.Count; j++) {
                                                            if (customFieldItems[j].GetControlType() == CFControlType.DropDownList &&
                                                                customFieldItems[j].GetId() == senderCustomFieldID &&
                                                                customFieldItems[j].GetChildFieldId() == currentCustomField.CustomFieldID
                                                              ) {
                                                                customFieldItems.RemoveAt(j);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else {

                                // Reached when the sender is missing from allCFs or the lookup
                                // returned no elements. Dependents are emptied the same way as for
                                // a "-1" selection.
                                List<CustomFieldInfo> childParentCFs = allCFs.Where(p => p.ParentCustomFieldID == senderCustomFieldID).ToList();
                                if (childParentCFs.Any()) {
                                    foreach (CustomFieldInfo parent in childParentCFs) {
                                        DropDownList parentDDL = phCustomFields.FindControl((layoutRowID) + "_" + (parent.CustomFieldID) + "_ddl") as DropDownList;
                                        if (parentDDL != null) {
                                            this.ResetChildFields(parent.CustomFieldID, layoutRowID, CFControlType.DropDownList);
                                            ListItem selectLI = parentDDL.Items.FindByValue("-1");
                                            if (selectLI != null) {
                                                parentDDL.Items.Clear();
                                                parentDDL.Items.Add(selectLI);
                                            } else {
                                                parentDDL.Items.Clear();
                                            }
                                            parentDDL.Enabled = false;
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

        #region other functions

        /// <summary>
        /// Plain accessor pair over searchSettings, with no checks or copying.
        /// </summary>
        private SearchController.SearchSettings GetSearchSettings() {
            return searchSettings;
        }

        private void SetSearchSettings(SearchController.SearchSettings value) {
            searchSettings = value;
        }

        /// <summary>
        /// Formats the integer 0 with the culture's number format and checks the first character.
        /// It returns false when that character is a numeric character, and true otherwise.
        /// </summary>
        private bool CultureStartsWithLetter(string cultureName) {
            // With "en-US" the text is "0". Its first character is numeric, so the method returns
            // false. The string is never empty, so ToCharArray(0, 1) always has a character to
            // take.
            char[] firstChar = string.Format(CultureInfo.CreateSpecificCulture(cultureName).NumberFormat, "{0}", new object[] { 0 }).ToCharArray(0, 1);
            if (char.IsNumber(firstChar[0])) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Recursively empties and disables every list below senderCustomFieldID in one layout row
        /// and drops their filter entries. childControlType picks the control kind: DropDownList
        /// for dropdowns ("_ddl"), CheckBoxList for checkbox lists ("_0"); any other value does
        /// nothing.
        /// Recursion ends where a field has no dependents or the control is not found.
        /// </summary>
        private void ResetChildFields(int senderCustomFieldID, int layoutRowID, CFControlType childControlType) {
            // Again named parents, these are the fields whose ParentCustomFieldID is
            // senderCustomFieldID, so the direct dependents in the cascade.
            List<CustomFieldInfo> parents = allCFs.Where(p => p.ParentCustomFieldID == senderCustomFieldID).ToList();
            if (parents.Any()) {
                foreach (CustomFieldInfo parent in parents) {
                    switch (childControlType) {
                        case CFControlType.DropDownList:
                            DropDownList ddl = phCustomFields.FindControl((layoutRowID) + "_" + (parent.CustomFieldID) + "_ddl") as DropDownList;
                            if (ddl != null) {
                                // The recursive call comes before this list is cleared, so the
                                // deepest lists are emptied first. The call uses the same control
                                // kind throughout the chain.
                                this.ResetChildFields(parent.CustomFieldID, layoutRowID, CFControlType.DropDownList);
                                
                                // The "-1" placeholder is kept as the only item; without it the
                                // list ends empty. Either way the list is disabled.
                                if (ddl.Items.FindByValue("-1") != null) {
                                    ListItem selectLI = ddl.Items.FindByValue("-1");
                                    ddl.Items.Clear();
                                    ddl.Items.Add(selectLI);
                                    ddl.Enabled = false;
                                } else {
                                    ddl.Items.Clear();
                                    ddl.Enabled = false;
                                }
                         
                                // Drops the first drop-down entry recorded for this sender and
                                // dependent; the break stops the search after one removal.
                                for (int i = 0; i < customFieldItems.Count; i++) {
                                    if (customFieldItems[i].GetControlType() == CFControlType.DropDownList &&
                                        customFieldItems[i].GetId() == senderCustomFieldID &&
                                        customFieldItems[i].GetChildFieldId() == parent.CustomFieldID
                                       ) {
                                        customFieldItems.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                            break;

                        case CFControlType.CheckBoxList:
                            // Checkbox lists use the "_0" suffix, so a dependent that is a
                            // drop-down is not found in this branch and is left alone.
                            CheckBoxList cblst = phCustomFields.FindControl((layoutRowID) + "_" + (parent.CustomFieldID) + "_0") as CheckBoxList;
                            if (cblst != null) {
                                this.ResetChildFields(parent.CustomFieldID, layoutRowID, CFControlType.CheckBoxList);
                                // The wrapper for the dependent's checkboxes is named
                                // "cfDiv_{customFieldID}_{ModuleId}". If it exists it is hidden
                                // with display:none, and the list is then emptied and disabled.
                                HtmlGenericControl childrenDIV = phCustomFields.FindControl("cfDiv_" + (parent.CustomFieldID) + "_" + ModuleId) as HtmlGenericControl;
                                if (childrenDIV != null) {
                                    childrenDIV.Style["display"] = "none";
                                }
                                cblst.Items.Clear();
                                cblst.Enabled = false;
                                // Only the first matching checkbox list entry for this parent/child
                                // pair is removed.
                                for (int i = 0; i < customFieldItems.Count; i++) {
                                    if (customFieldItems[i].GetControlType() == CFControlType.CheckBoxList &&
                                        customFieldItems[i].GetId() == senderCustomFieldID &&
                                        customFieldItems[i].GetChildFieldId() == parent.CustomFieldID
                                       ) {
                                        customFieldItems.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }


        #endregion


    }

    #endregion
}
