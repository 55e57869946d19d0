/*
 * Builds the search form's check box list for one multi-element custom field and adds it, inside a
 * wrapper div, to phCustomFields. The field's parent and child flags are first corrected against
 * the page's allCFs list. The list items then come from one of three sources: saved selections in
 * efsList on a first render, the hidden trigger field on a postback, or the field's own full
 * element list. The method records parent selections in elementGroups and customFieldItems, and
 * wires change postbacks for fields that drive children. It registers the list in customFields so
 * it can later be read as a filter.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Web.UI;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Modules;
using System.Linq;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Common;
using System.Web.UI.HtmlControls;
using EvriRen.Modules.LanraVexNews.Library.Core;

#endregion

namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {
        /// <summary>
        /// efsList holds saved selections, matched either by ParentID and ParentFieldType or by
        /// ControlID. The isPostBack argument is separate from the page's IsPostBack property. It
        /// only matters when the page is rendering for the first time, where it decides whether
        /// efsList is used to fill and preselect items.
        /// </summary>
        private void RenderMultiElementListItemCheckBoxList(CustomFieldInfo customFieldInfo, List<LanraVexNewsSelectedCustomFields> efsList, bool isPostBack)
        {
            // Set only when at least one element was added to the list. When it stays false, the
            // wrapper div gets the visibility attribute at the end of the method.
            bool isItemAdded = false;
            // The ID has the form controlIndex + "1_" + field id + "_0". The efsList ControlID
            // matches, the label ID (the same text without "_0") and the trigger-field prefix
            // tests further down all depend on this shape.
            CheckBoxList cblAny = new CheckBoxList()
            {
                ID = controlIndex + "1_" + customFieldInfo.CustomFieldID + "_0"
            };
            cblAny.RepeatDirection = RepeatDirection.Horizontal;
            cblAny.RepeatLayout = RepeatLayout.Flow;
            // A field marked as parent is demoted when no field in allCFs has its id in
            // ParentList. The test runs on the ParentList text, so a field with no actual
            // dependants will not trigger postbacks.
            if (customFieldInfo.IsParent && !allCFs.Any(p => p.ParentList.Contains(customFieldInfo.CustomFieldID.ToString())))
            {
                customFieldInfo.IsParent = false;
            }

            // Becomes true only for a child field with more than one listed parent id. That sends
            // the first-render path through the per-parent collection loop instead of the
            // single-parent one.
            bool IsThereSelectedRecord = false;
            // Keeps the parent id only when ParentList lists exactly one id. It stays 0 for
            // multi-parent fields, and for fields that are not children.
            int childeSingleParentId = 0;
            // A child field is demoted when ParentList yields no ids, or when none of its ids
            // matches a field in allCFs. After that it is rendered like a standalone field.
            if (customFieldInfo.IsChilde)
            {
                // Empty pieces are dropped, so a doubled or trailing separator adds no id.
                var parentIds = customFieldInfo.ParentList.Split(AppSettingValues.SplitCharWord.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (parentIds.Length > 0)
                {
                    List<int> parentIdList = new List<int>();
                    foreach (string pid in parentIds)
                    {
                        // Convert.ToInt32 throws a FormatException on an entry that is not
                        // numeric, so every ParentList piece must be an integer string.
                        parentIdList.Add(Convert.ToInt32(pid));
                    }
                    // If at least one listed id exists, the field stays a child even when some
                    // other listed ids are missing. The single-versus-multiple choice below counts
                    // the listed ids, not the fields that were found.
                    List<CustomFieldInfo> parentCustomFields = allCFs.Where(p => parentIdList.Contains(p.CustomFieldID)).ToList();
                    if (parentCustomFields.Count == 0)
                    {
                        customFieldInfo.IsChilde = false;
                    }
                    else if (parentIds.Length == 1)
                    {
                        childeSingleParentId = Convert.ToInt32(parentIds[0]);
                    }
                    else
                    {
                        IsThereSelectedRecord = true;
                    }
                }
                else
                {
                    customFieldInfo.IsChilde = false;
                }
            }


            // The flags are copied after the corrections above. Every branch below reads these
            // local copies.
            bool parameterIsParent = customFieldInfo.IsParent;
            bool parameterIsChilde = customFieldInfo.IsChilde;


            // This is the page's own IsPostBack property, meaning the first request for the page.
            // The isPostBack argument tested next is a different value.
            if (!IsPostBack)//it is first time for rendering
            {
                // On a first render with the argument set, items and preselections are rebuilt
                // from the saved selections in efsList.
                if (isPostBack)
                {
                    // A child's items depend on which parent elements are selected, so its items
                    // come from saved parent values, not from its full element list.
                    if (parameterIsChilde)
                    {
                        // For a multi-parent child, each listed parent is processed on its own.
                        // cblItemValues gathers values across all parents. cblValue is rebuilt for
                        // each parent so that every parent gets its own record.
                        if (IsThereSelectedRecord)
                        {
                            string cblItemValues = string.Empty;
                            string cblValue = string.Empty;
                            int outVal1 = 0;
                            var parIds = customFieldInfo.ParentList.Split(AppSettingValues.SplitCharWord.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            foreach (var parent in parIds)
                            {
                                // Only saved entries for this particular parent id whose parent is
                                // a check box list take part. ParentID is compared as text against
                                // the split ParentList piece.
                                var efsListExist = efsList.Where(p => p.ParentID == parent && p.ParentFieldType == (int)CFControlType.CheckBoxList);
                                if (efsListExist.Any())
                                {
                                    // Duplicates are removed only within one parent, through
                                    // selValList. For example, if parent 4 has saved values 12 and
                                    // 15 and parent 7 has 15, then cblValue is "12<sep>15" for
                                    // parent 4 and "15" for parent 7. cblItemValues becomes
                                    // "12<sep>15<sep>15<sep>", keeping both copies of 15 and the
                                    // trailing separator.
                                    cblValue = string.Empty;
                                    List<int> selValList = new List<int>();
                                    foreach (var item in efsListExist)
                                    {
                                        // Values that do not parse as integers are skipped
                                        // entirely; they are neither recorded nor used to look up
                                        // child elements.
                                        if (int.TryParse(item.GetSecond(), out outVal1))
                                        {
                                            if (!selValList.Contains(outVal1))
                                            {
                                                selValList.Add(outVal1);
                                                cblItemValues += item.GetSecond() + AppSettingValues.SplitCharWord;
                                                cblValue += item.GetSecond() + AppSettingValues.SplitCharWord;
                                            }
                                        }
                                    }
                                    if (cblValue.Length > 0)
                                    {
                                        // Removes the single trailing separator character. This
                                        // assumes SplitCharWord is exactly one character long.
                                        cblValue = cblValue.Remove(cblValue.Length - 1, 1);

                                        // Records this parent's selection for the search. Contains
                                        // decides whether a duplicate is skipped, using the record
                                        // type's equality.
                                        ElementGroupRecord efs = new ElementGroupRecord();
                                        efs.SetId(Convert.ToInt32(parent));
                                        efs.SetValues(cblValue);
                                        efs.SetControlType(CFControlType.CheckBoxList);
                                        if (!elementGroups.Contains(efs))
                                        {
                                            elementGroups.Add(efs);
                                        }

                                        // The same parent selection is also stored with this
                                        // field's id as the child, linking the parent's values to
                                        // the child list they fill.
                                        CustomFieldItem efsLoad = new CustomFieldItem();
                                        efsLoad.SetId(Convert.ToInt32(parent));
                                        efsLoad.SetValues(cblValue);
                                        efsLoad.SetChildFieldId(customFieldInfo.CustomFieldID);
                                        efsLoad.SetControlType(CFControlType.CheckBoxList);
                                        if (!customFieldItems.Contains(efsLoad))
                                        {
                                            customFieldItems.Add(efsLoad);
                                        }
                                    }
                                }
                            }
                            // Runs only if at least one parent had an integer value saved.
                            // Otherwise the list stays empty and the div is hidden.
                            if (cblItemValues.Length > 0)
                            {
                                // The accumulated, untrimmed value string selects the child
                                // elements that belong to the chosen parent elements, in the
                                // current culture.
                                var childeElements = customFieldInfo.MultiControlElements_MultiParents_MultiValue(cblItemValues, cultureCode);
                                if (childeElements.Any())
                                {
                                    foreach (var item in childeElements)
                                    {
                                        // The display text is wrapped in the configured prefix and
                                        // suffix. The value is the element id, which is the text
                                        // that saved selections are compared against below.
                                        ListItem li = new ListItem()
                                        {
                                            Text = AppSettingValues.CBListItemPrefix + item.Text + AppSettingValues.CBListItemSuffix,
                                            Value = item.FieldElementID.ToString()
                                        };
                                        // Each item is tagged with the same attribute name and
                                        // value used in every branch of this method.
                                        li.Attributes.Add(AppSettingValues.AttrCFColorInfo, AppSettingValues.AttributeValueForcBlFromAnotherSource);
                                        cblAny.Items.Add(li);
                                    }


                                    // This field's own saved choices are found by control ID. The
                                    // items must already be in the list, because selection can
                                    // only be set on existing items.
                                    var efsListCbl = efsList.Where(p => p.ControlID == cblAny.ID).ToList();
                                    if (efsListCbl.Any())
                                    {
                                        foreach (var item in efsListCbl)
                                        {
                                            // Each saved entry selects at most one item, the first
                                            // one whose value matches. Entries with no matching
                                            // item are ignored.
                                            foreach (ListItem listItem in cblAny.Items)
                                            {
                                                if (listItem.Value == item.GetSecond())
                                                {
                                                    listItem.Selected = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }


                                    // A field that other fields depend on posts back when a box
                                    // changes, so its children can be rebuilt. The onclick script
                                    // receives the module id and this field's id.
                                    if (parameterIsParent)
                                    {
                                        cblAny.AutoPostBack = true;
                                        cblAny.SelectedIndexChanged += new System.EventHandler(this.cblSelectedIndexChangedCF);
                                        cblAny.Attributes.Add("onclick", "LanraVexNews_ShowSelectededVisualHelperEFS(" + ModuleId + "," + customFieldInfo.CustomFieldID + ")");
                                        // isFieldReset is a page-level flag set whenever a driving
                                        // list is wired. It is only assigned here and is read
                                        // outside this method.
                                        isFieldReset = true;
                                    }
                                    isItemAdded = true;
                                }
                            }
                        }
                        else
                        {
                            // Single-parent child: every saved entry whose parent is a check box
                            // list is used, whatever its ParentID. The record is filed under
                            // childeSingleParentId.
                            string cblItemValues = string.Empty;
                            var efsListExist = efsList.Where(p => p.ParentFieldType == (int)CFControlType.CheckBoxList);
                            if (efsListExist.Any())
                            {
                                // Duplicate integer values are dropped across all of the entries
                                // here, because this path uses a single selValList.
                                List<int> selValList = new List<int>();
                                int selId = 0;
                                foreach (var item in efsListExist)
                                {
                                    if (int.TryParse(item.GetSecond(), out selId))
                                    {
                                        if (!selValList.Contains(selId))
                                        {
                                            selValList.Add(selId);
                                            cblItemValues += item.GetSecond() + AppSettingValues.SplitCharWord;
                                        }
                                    }
                                }
                                if (cblItemValues.Length > 0)
                                {
                                    // Unlike the multi-parent path, the string is trimmed before
                                    // the lookup. So "12<sep>15<sep>" becomes "12<sep>15" for both
                                    // the records and the element query.
                                    cblItemValues = cblItemValues.Remove(cblItemValues.Length - 1, 1);

                                    ElementGroupRecord efs = new ElementGroupRecord();
                                    // Converting an int that is already an int leaves it
                                    // unchanged; the record gets the single parent id.
                                    efs.SetId(Convert.ToInt32(childeSingleParentId));
                                    efs.SetValues(cblItemValues);
                                    efs.SetControlType(CFControlType.CheckBoxList);
                                    if (!elementGroups.Contains(efs))
                                    {
                                        elementGroups.Add(efs);
                                    }

                                    CustomFieldItem efsLoad = new CustomFieldItem();
                                    efsLoad.SetId(childeSingleParentId);
                                    efsLoad.SetValues(cblItemValues);
                                    efsLoad.SetChildFieldId(customFieldInfo.CustomFieldID);
                                    efsLoad.SetControlType(CFControlType.CheckBoxList);
                                    if (!customFieldItems.Contains(efsLoad))
                                    {
                                        customFieldItems.Add(efsLoad);
                                    }

                                    // The child's items are limited to elements under the selected
                                    // parent values. If the query returns nothing, isItemAdded
                                    // stays false and the field is hidden.
                                    var childeElements = customFieldInfo.MultiControlElements_MultiParents_MultiValue(cblItemValues, cultureCode);
                                    if (childeElements.Any())
                                    {
                                        foreach (var item in childeElements)
                                        {
                                            ListItem li = new ListItem()
                                            {
                                                Text = AppSettingValues.CBListItemPrefix + item.Text + AppSettingValues.CBListItemSuffix,
                                                Value = item.FieldElementID.ToString()
                                            };
                                            li.Attributes.Add(AppSettingValues.AttrCFColorInfo, AppSettingValues.AttributeValueForcBlFromAnotherSource);
                                            cblAny.Items.Add(li);
                                        }

                                        // The list has just been filled, so the saved choices for
                                        // this control ID can now be marked as selected.
                                        var efsListCbl = efsList.Where(p => p.ControlID == cblAny.ID).ToList();
                                        if (efsListCbl.Any())
                                        {
                                            foreach (var item in efsListCbl)
                                            {
                                                foreach (ListItem listItem in cblAny.Items)
                                                {
                                                    if (listItem.Value == item.GetSecond())
                                                    {
                                                        listItem.Selected = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // Same wiring as in the multi-parent branch, applied only
                                        // when the field was confirmed as a parent earlier.
                                        if (parameterIsParent)
                                        {
                                            cblAny.AutoPostBack = true;
                                            cblAny.SelectedIndexChanged += new System.EventHandler(this.cblSelectedIndexChangedCF);
                                            cblAny.Attributes.Add("onclick", "LanraVexNews_ShowSelectededVisualHelperEFS(" + ModuleId + "," + customFieldInfo.CustomFieldID + ")");
                                            isFieldReset = true;
                                        }
                                        isItemAdded = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A field that is not a child lists all of its elements and restores its
                        // saved choices from efsList.
                        var childeElements = customFieldInfo.MultiControlElements_MultiValue(cultureCode);
                        if (childeElements.Any())
                        {
                            foreach (var item in childeElements)
                            {
                                ListItem li = new ListItem()
                                {
                                    Text = AppSettingValues.CBListItemPrefix + item.Text + AppSettingValues.CBListItemSuffix,
                                    Value = item.FieldElementID.ToString()
                                };
                                li.Attributes.Add(AppSettingValues.AttrCFColorInfo, AppSettingValues.AttributeValueForcBlFromAnotherSource);
                                cblAny.Items.Add(li);
                            }

                            // Saved entries are matched by the "_0" control ID built at the start
                            // of the method.
                            var efsListCbl = efsList.Where(p => p.ControlID == cblAny.ID).ToList();
                            if (efsListCbl.Any())
                            {
                                foreach (var item in efsListCbl)
                                {
                                    foreach (ListItem listItem in cblAny.Items)
                                    {
                                        if (listItem.Value == item.GetSecond())
                                        {
                                            listItem.Selected = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            // A field that is a parent without being a child still needs
                            // postbacks, so that its children get filled.
                            if (parameterIsParent)
                            {
                                cblAny.AutoPostBack = true;
                                cblAny.SelectedIndexChanged += new System.EventHandler(this.cblSelectedIndexChangedCF);
                                cblAny.Attributes.Add("onclick", "LanraVexNews_ShowSelectededVisualHelperEFS(" + ModuleId + "," + customFieldInfo.CustomFieldID + ")");
                                isFieldReset = true;
                            }
                            isItemAdded = true;
                        }
                    }
                }               
                else if (!parameterIsChilde)
                {
                    // On a first render without the isPostBack argument, only standalone fields
                    // are filled, with all elements and nothing preselected. A child field gets no
                    // items, so its div is hidden until a parent selection comes in.
                    var childeElements = customFieldInfo.MultiControlElements_MultiValue(cultureCode);
                    if (childeElements.Any())
                    {
                        foreach (var item in childeElements)
                        {
                            ListItem li = new ListItem()
                            {
                                Text = AppSettingValues.CBListItemPrefix + item.Text + AppSettingValues.CBListItemSuffix,
                                Value = item.FieldElementID.ToString()
                            };
                            li.Attributes.Add(AppSettingValues.AttrCFColorInfo, AppSettingValues.AttributeValueForcBlFromAnotherSource);
                            cblAny.Items.Add(li);
                        }
                        
                        // The postback is wired here too, so the first change to a top-level
                        // parent already reloads its children.
                        if (parameterIsParent)
                        {
                            cblAny.AutoPostBack = true;
                            cblAny.SelectedIndexChanged += new System.EventHandler(this.cblSelectedIndexChangedCF);
                            cblAny.Attributes.Add("onclick", "LanraVexNews_ShowSelectededVisualHelperEFS(" + ModuleId + "," + customFieldInfo.CustomFieldID + ")");
                            isFieldReset = true;                            
                        }
                        isItemAdded = true;
                    }
                }

                
            }
            else //if page is in PostBack state
            {
                // On a postback, a child's items come from the parent values posted in the hidden
                // trigger field, not from efsList.
                if (parameterIsChilde)
                {
                    // Reading the form directly gives the value that was posted in this request,
                    // before control state is loaded.
                    if (Request.Form[hfCFLastTriggerdByList.UniqueID] != null)
                    {
                        string lastTriggerdBy = Request.Form[hfCFLastTriggerdByList.UniqueID].ToString();
                        // A cheap check first: the posted text must mention this field's prefix
                        // anywhere before it is parsed.
                        if (lastTriggerdBy.Contains(controlIndex + "1_" + customFieldInfo.CustomFieldID + "_"))
                        {
                            int outVal2 = 0;
                            string cblValues = "";
                            // Each character of SplitCharStarStar acts as a separator, and empty
                            // segments are dropped.
                            var lastTriggerdByArry = lastTriggerdBy.Split(AppSettingValues.SplitCharStarStar.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            var idArry = Array.FindAll<string>(lastTriggerdByArry, delegate(string s)
                            {
                                // The segment must start with the field prefix followed by a
                                // further underscore. For a field with id 9, the list ID is
                                // controlIndex + "1_9_0" and the segment must begin with
                                // controlIndex + "1_9__".
                                return s.StartsWith(controlIndex + "1_" + customFieldInfo.CustomFieldID + "_" + "_");
                            });

                            if (idArry.Length > 0)
                            {
                                // Only the first matching segment is used. It must split into
                                // exactly two parts, and the second part holds the parent values.
                                var idpath = idArry[0].Split(AppSettingValues.SplitCharStarMinus.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                if (idpath.Length == 2)
                                {
                                    var ids = idpath[1].Split(AppSettingValues.SplitCharWord.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string i in ids)
                                    {
                                        // Posted values that are not integers are dropped. The
                                        // rest are written back in their parsed form, each
                                        // followed by a separator, so the string ends with a
                                        // separator.
                                        if (int.TryParse(i, out outVal2))
                                        {
                                            cblValues += outVal2.ToString() + AppSettingValues.SplitCharWord;
                                        }
                                    }
                                }
                            }
                            // With no usable posted values, the list stays empty and the div is
                            // hidden. Postback wiring below still runs for a parent field.
                            if (cblValues.Length > 0)
                            {
                                // Child elements are filtered by the parent values that were
                                // posted, in the current culture.
                                var childeElements = customFieldInfo.MultiControlElements_MultiParents_MultiValue(cblValues, cultureCode);
                                if (childeElements.Any())
                                {
                                    foreach (var item in childeElements)
                                    {
                                        ListItem li = new ListItem()
                                        {
                                            Text = AppSettingValues.CBListItemPrefix + item.Text + AppSettingValues.CBListItemSuffix,
                                            Value = item.FieldElementID.ToString()
                                        };
                                        li.Attributes.Add(AppSettingValues.AttrCFColorInfo, AppSettingValues.AttributeValueForcBlFromAnotherSource);
                                        cblAny.Items.Add(li);
                                    }
                                    
                                    // Saved choices in efsList for this list ID are still applied
                                    // on a postback, but only after the items exist.
                                    var efsListCbl = efsList.Where(p => p.ControlID == cblAny.ID).ToList();
                                    if (efsListCbl.Any())
                                    {
                                        foreach (var item in efsListCbl)
                                        {
                                            foreach (ListItem listItem in cblAny.Items)
                                            {
                                                if (listItem.Value == item.GetSecond())
                                                {
                                                    listItem.Selected = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (parameterIsParent)
                                    {
                                        cblAny.AutoPostBack = true;
                                        cblAny.SelectedIndexChanged += new System.EventHandler(this.cblSelectedIndexChangedCF);
                                        cblAny.Attributes.Add("onclick", "LanraVexNews_ShowSelectededVisualHelperEFS(" + ModuleId + "," + customFieldInfo.CustomFieldID + ")");
                                        isFieldReset = true;
                                    }
                                    isItemAdded = true;
                                }
                            }
                        }
                    }
                    // A child that is also a parent is wired up on every postback, even when no
                    // items were added above. A handler already attached above is removed first,
                    // so it runs once per change.
                    if (parameterIsParent)
                    {
                        cblAny.AutoPostBack = true;
                        cblAny.SelectedIndexChanged -= new System.EventHandler(this.cblSelectedIndexChangedCF);
                        cblAny.SelectedIndexChanged += new System.EventHandler(this.cblSelectedIndexChangedCF);
                        cblAny.Attributes.Add("onclick", "LanraVexNews_ShowSelectededVisualHelperEFS(" + ModuleId + "," + customFieldInfo.CustomFieldID + ")");
                        isFieldReset = true; 
                    }
                }
                else
                {
                    // A non-child field on a postback lists all of its elements again, without
                    // preselecting anything from efsList.
                    var childeElements = customFieldInfo.MultiControlElements_MultiValue(cultureCode);
                    if (childeElements.Any())
                    {
                        foreach (var item in childeElements)
                        {
                            ListItem li = new ListItem()
                            {
                                Text = AppSettingValues.CBListItemPrefix + item.Text + AppSettingValues.CBListItemSuffix,
                                Value = item.FieldElementID.ToString()
                            };
                            li.Attributes.Add(AppSettingValues.AttrCFColorInfo, AppSettingValues.AttributeValueForcBlFromAnotherSource);
                            cblAny.Items.Add(li);
                        }

                        // Dynamically built controls are recreated on every request, so a parent
                        // field's change handler is attached again here.
                        if (parameterIsParent)
                        {
                            cblAny.AutoPostBack = true;
                            cblAny.SelectedIndexChanged += new System.EventHandler(this.cblSelectedIndexChangedCF);
                            cblAny.Attributes.Add("onclick", "LanraVexNews_ShowSelectededVisualHelperEFS(" + ModuleId + "," + customFieldInfo.CustomFieldID + ")");
                            isFieldReset = true; 
                        }
                        isItemAdded = true;
                    }
                }
            }


            // The wrapper ID combines the field id and ModuleId, so the same field used in two
            // modules gets distinct wrappers.
            HtmlGenericControl divBlockOne = new HtmlGenericControl("div")
            {
                ID = AppSettingValues.DivContainerPrefix + customFieldInfo.CustomFieldID + AppSettingValues.DivContainer3rdPart + ModuleId
            };
            // The field's Token is placed on the wrapper, after the configured prefix, in the same
            // attribute name that the list items carry.
            divBlockOne.Attributes.Add(AppSettingValues.AttrCFColorInfo, AppSettingValues.AttrTKPrefix + customFieldInfo.Token);

            // An empty list, such as a child with no selected parents, is marked with the
            // visibility attribute and not removed. This keeps the wrapper and list in the control
            // tree for later postbacks.
            if (!isItemAdded)
            {
                divBlockOne.Attributes.Add(AppSettingValues.AttCFVisibility, AppSettingValues.AttCFVisibilityValue);
            }
            if (customFieldInfo.ShowLabel)
            {
                // The label ID is the list ID without its "_0" ending.
                Label lbl = new Label() { ID = controlIndex + "1_" + customFieldInfo.CustomFieldID };
                lbl.ToolTip = customFieldInfo.LabelHelp;
                // The label text is not set here. It is passed to the control locator along with
                // the label and list IDs and the list control itself.
                GetControlLocator().AddUpdate(lbl.ID, cblAny.ID, cblAny, AppSettingValues.CBListItemPrefix + customFieldInfo.LabelValue + AppSettingValues.CBListSuffix);
                // The label gets its own opening span, and the configured suffix literal comes
                // after it.
                divBlockOne.Controls.Add(new LiteralControl("<span>"));
                divBlockOne.Controls.Add(lbl);
                divBlockOne.Controls.Add(new LiteralControl(AppSettingValues.CBListSuffix));
            }
            // The list sits in its own span, opened and closed around it.
            divBlockOne.Controls.Add(new LiteralControl("<span>"));
            divBlockOne.Controls.Add(cblAny);
            // Registers the list ID as a check box list filter in collapsed view, so the chosen
            // values can be read back when searching.
            customFields.Add(new CustomFieldFilter(cblAny.ID, null, CFControlType.CheckBoxList, MultiElementSearchViewType.Collapsed));
            divBlockOne.Controls.Add(new LiteralControl("</span>"));

            // The wrapper is added after its children are built, so the whole block enters the
            // placeholder in a single step.
            phCustomFields.Controls.Add(divBlockOne);
        }
    }
}
