#pragma warning disable 1591

namespace EvriRen.Modules.LanraVexNews.Search {
    
    
    /// <summary>
    /// Class ViewLanraVexNewsSearch.
    /// </summary>
    public partial class ViewLanraVexNewsSearch : EvriRen.Modules.LanraVexNews.Library.Core.NewsBase, DotNetNuke.Entities.Modules.IActionable {
        
        /// <summary>
        /// Gets the module actions.
        /// </summary>
        /// <value>The module actions.</value>
        public DotNetNuke.Entities.Modules.Actions.ModuleActionCollection ModuleActions {
            // Each read of this property builds a new collection, so the action list is never
            // cached between requests.
            get {
                DotNetNuke.Entities.Modules.Actions.ModuleActionCollection actions = new DotNetNuke.Entities.Modules.Actions.ModuleActionCollection();
                // The social query string of the current request is carried into the settings URL,
                // so opening settings keeps those parameters.
                System.Collections.Generic.List<string> additionalParameters = new System.Collections.Generic.List<string>();
                additionalParameters.Add(EvriRen.Modules.LanraVexNews.Common.View.CommonView.GetSocialQueryString(this.Request));
                // The action id comes from the base class so it does not collide with ids that
                // other actions on the page have already taken. The title goes through the base
                // class's localizing helper; the URL resolver gets the raw key of the same table
                // entry. Only users with Edit access see this action. The two false flags and the
                // true flag are positional arguments of the platform's Add overload, so keep their
                // order when editing.
                actions.Add(base.GetNextActionID(), base.@_(StringTable.LocalizedStringTable.GetString(23664)), StringTable.LocalizedStringTable.GetString(23692), "", "", EvriRen.Modules.LanraVexNews.LinkManager.UrlResolve.GetUrl(base.TabId, base.ModuleId, StringTable.LocalizedStringTable.GetString(23664), true, additionalParameters), false, DotNetNuke.Security.SecurityAccessLevel.Edit, true, false);
                return actions;
            }
        }
        
        /// <summary>
        /// Event handler to UpdatePanel_Unload..
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void UpdatePanel_Unload(object sender, System.EventArgs e) {
            // The ScriptManager call below runs only when the module is not editable; in edit mode
            // the panel is left as it is.
            if (base.IsEditable == false) {
                // The target method is non-public, so it can only be reached by reflection over
                // instance, non-public members of ScriptManager.
                System.Reflection.MethodInfo[] methods = typeof(System.Web.UI.ScriptManager).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // The filter delegate is created once and kept in a static field. If two requests
                // race here, both store an equivalent delegate, so the outcome is the same.
                if (ViewLanraVexNewsSearch.methodFilter == null) {
                    ViewLanraVexNewsSearch.methodFilter = IsNamedMethod;
                }
                // First throws InvalidOperationException when no method matches the looked-up
                // name, so this handler fails loudly rather than silently doing nothing.
                System.Reflection.MethodInfo method = System.Linq.Enumerable.First(System.Linq.Enumerable.Where(methods, ViewLanraVexNewsSearch.methodFilter));
                // The sender is cast with "as", so a sender that is not an UpdatePanel is passed
                // on as null. The ScriptManager comes from the current page; the call needs one to
                // be present on that page.
                method.Invoke(System.Web.UI.ScriptManager.GetCurrent(this.Page), new object[] {
                            (sender as System.Web.UI.UpdatePanel)});
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewLanraVexNewsSearch"/> class.
        /// </summary>
        public ViewLanraVexNewsSearch() {
            // Defaults for a fresh control: the module is visible, a social query and an executed
            // search are assumed, there is no social query string, and no item is pending.
            this.isModuleVisible = true;
            this.cultureCode = string.Empty;
            this.hasSocialQuery = true;
            this.isSearchExecuted = true;
            this.socialQueryString = string.Empty;
            this.pendingItemId = 0;
            this.MainDivClass = string.Empty;
            // Every list starts empty rather than null, so later code can add to them or enumerate
            // them without null checks.
            this.filterItems = new System.Collections.Generic.List<ViewLanraVexNewsSearch.FilterItem>();
            this.dateRanges = new System.Collections.Generic.List<ViewLanraVexNewsSearch.DateFieldItem>();
            this.elementGroups = new System.Collections.Generic.List<ViewLanraVexNewsSearch.ElementGroupRecord>();
            this.customFieldItems = new System.Collections.Generic.List<ViewLanraVexNewsSearch.CustomFieldItem>();
            this.customFields = new System.Collections.Generic.List<ViewLanraVexNewsSearch.CustomFieldFilter>();
            this.categoryItems = new System.Collections.Generic.List<ViewLanraVexNewsSearch.CategoryItem>();
        }
        
        /// <summary>
        /// Determines whether the value contains the social query marker.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The return value.</returns>
        private static bool HasSocialQuery(string value) {
            // Contains throws on a null argument, so the caller must pass a non-null string.
            return value.Contains(StringTable.LocalizedStringTable.GetString(14));
        }
        
        /// <summary>
        /// Determines whether the author belongs to no group.
        /// </summary>
        /// <param name="author">The author.</param>
        /// <returns>The return value.</returns>
        private static bool HasNoGroup(EvriRen.Modules.LanraVexNews.Authors.Author author) {
            // An author without a GroupID value counts as ungrouped; a GroupID of zero still
            // counts as grouped.
            return !author.GroupID.HasValue;
        }
        
        /// <summary>
        /// Compares two authors by display name.
        /// </summary>
        /// <param name="first">The first author.</param>
        /// <param name="second">The second author.</param>
        /// <returns>The return value.</returns>
        private static int CompareByDisplayName(EvriRen.Modules.LanraVexNews.Authors.Author first, EvriRen.Modules.LanraVexNews.Authors.Author second) {
            // The comparison is culture-sensitive. A null DisplayName on the first author throws;
            // a null on the second sorts after any non-null first name.
            return first.DisplayName.CompareTo(second.DisplayName);
        }
        
        /// <summary>
        /// Runs the search.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnSearchRequested(object sender, System.EventArgs e) {
            // The search handler receives null for both sender and event args, so it must not read
            // either one.
            this.btnSearch_Click(null, null);
        }
        
        /// <summary>
        /// Gets the count of a search letter.
        /// </summary>
        /// <param name="letter">The letter.</param>
        /// <returns>The return value.</returns>
        private static int GetLetterCount(SearchLetter letter) {
            // This returns the letter's own Count; no filtering or totals are applied here.
            return letter.Count;
        }
        
        /// <summary>
        /// Determines whether the filter is a collapsed checkbox list.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The return value.</returns>
        private static bool IsCollapsedCheckBoxList(ViewLanraVexNewsSearch.CustomFieldFilter filter) {
            // Both conditions must hold. A checkbox list in any other view type, or a collapsed
            // view of another control type, does not match.
            return ((filter.GetControlType() == CFControlType.CheckBoxList) 
                        && (filter.GetViewType() == EvriRen.Modules.LanraVexNews.CustomFields.MultiElementSearchViewType.Collapsed));
        }
        
        /// <summary>
        /// Determines whether the filter is shown as a checkbox list without expanding.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The return value.</returns>
        private static bool IsCheckboxFilter(ViewLanraVexNewsSearch.CustomFieldFilter filter) {
            // Only the view type is checked here, so a filter of any control type matches if its
            // view type is CheckboxListNoExpand.
            return (filter.GetViewType() == EvriRen.Modules.LanraVexNews.CustomFields.MultiElementSearchViewType.CheckboxListNoExpand);
        }
        
        /// <summary>
        /// Determines whether the method has the looked-up name.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <returns>The return value.</returns>
        private static bool IsNamedMethod(System.Reflection.MethodInfo method) {
            // The name match uses ordinal, case-sensitive Equals, so the table entry must match
            // the ScriptManager method name exactly.
            return method.Name.Equals(StringTable.LocalizedStringTable.GetString(23730));
        }
        
        /// <summary>
        /// Class FieldValuePair.
        /// </summary>
        private sealed class FieldValuePair {
            /// <summary>
            /// Both values stay null until they are set; nothing validates them.
            /// </summary>
            private string first;
            private string second;
            
            /// <summary>
            /// Gets the first value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetFirst() {
                return this.first;
            }
            
            /// <summary>
            /// Sets the first value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetFirst(string a) {
                this.first = a;
            }
            
            /// <summary>
            /// Gets the second value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetSecond() {
                return this.second;
            }
            
            /// <summary>
            /// Sets the second value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetSecond(string a) {
                this.second = a;
            }
        }
        
        /// <summary>
        /// Class FilterItem.
        /// </summary>
        private sealed class FilterItem {
            private int id;
            private CFControlType controlType;
            private string textBoxId;
            private decimal minAmount;
            private decimal step;
            private string cultureCode;
            private decimal offset;
            private decimal maxAmount;
            private string description;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="FilterItem"/> class.
            /// </summary>
            public FilterItem() {
                // The amount range defaults to 0 through 1000, with a zero step and a zero offset,
                // until settings overwrite them.
                this.SetMinAmount(0);
                this.SetStep(0);
                this.SetOffset(0);
                // A FilterItem that is never configured therefore spans 0 to 1000.
                this.SetMaxAmount(1000);
            }
            
            /// <summary>
            /// Gets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public int GetId() {
                return this.id;
            }
            
            /// <summary>
            /// Sets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetId(int a) {
                this.id = a;
            }
            
            /// <summary>
            /// Gets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public CFControlType GetControlType() {
                return this.controlType;
            }
            
            /// <summary>
            /// Sets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetControlType(CFControlType a) {
                this.controlType = a;
            }
            
            /// <summary>
            /// Gets the text box id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetTextBoxId() {
                return this.textBoxId;
            }
            
            /// <summary>
            /// Sets the text box id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetTextBoxId(string a) {
                this.textBoxId = a;
            }
            
            /// <summary>
            /// Gets the minimum amount.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public decimal GetMinAmount() {
                return this.minAmount;
            }
            
            /// <summary>
            /// Sets the minimum amount.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetMinAmount(decimal a) {
                this.minAmount = a;
            }
            
            /// <summary>
            /// Gets the step.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public decimal GetStep() {
                return this.step;
            }
            
            /// <summary>
            /// Sets the step.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetStep(decimal a) {
                this.step = a;
            }
            
            /// <summary>
            /// Gets the culture code.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetCultureCode() {
                return this.cultureCode;
            }
            
            /// <summary>
            /// Sets the culture code.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetCultureCode(string a) {
                this.cultureCode = a;
            }
            
            /// <summary>
            /// Gets the offset.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public decimal GetOffset() {
                return this.offset;
            }
            
            /// <summary>
            /// Sets the offset.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetOffset(decimal a) {
                this.offset = a;
            }
            
            /// <summary>
            /// Gets the maximum amount.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public decimal GetMaxAmount() {
                return this.maxAmount;
            }
            
            /// <summary>
            /// Sets the maximum amount.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetMaxAmount(decimal a) {
                this.maxAmount = a;
            }
            
            /// <summary>
            /// Gets the description.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetDescription() {
                return this.description;
            }
            
            /// <summary>
            /// Sets the description.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetDescription(string a) {
                this.description = a;
            }
        }
        
        /// <summary>
        /// Class DateFieldItem.
        /// </summary>
        private sealed class DateFieldItem {
            private int id;
            private string name;
            /// <summary>
            /// Each of the four dates may be null when no bound is given, so callers must check
            /// HasValue before using one.
            /// </summary>
            private System.Nullable<System.DateTime> minDate;
            private System.Nullable<System.DateTime> maxDate;
            private System.Nullable<System.DateTime> publishFrom;
            private System.Nullable<System.DateTime> publishTo;
            /// <summary>
            /// ShowTime is false by default.
            /// </summary>
            private bool showTimeFlag;
            
            /// <summary>
            /// Gets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public int GetId() {
                return this.id;
            }
            
            /// <summary>
            /// Sets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetId(int a) {
                this.id = a;
            }
            
            /// <summary>
            /// Gets the name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetName() {
                return this.name;
            }
            
            /// <summary>
            /// Sets the name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetName(string a) {
                this.name = a;
            }
            
            /// <summary>
            /// Gets the minimum date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public System.Nullable<System.DateTime> GetMinDate() {
                return this.minDate;
            }
            
            /// <summary>
            /// Sets the minimum date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetMinDate(System.Nullable<System.DateTime> a) {
                this.minDate = a;
            }
            
            /// <summary>
            /// Gets the maximum date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public System.Nullable<System.DateTime> GetMaxDate() {
                return this.maxDate;
            }
            
            /// <summary>
            /// Sets the maximum date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetMaxDate(System.Nullable<System.DateTime> a) {
                this.maxDate = a;
            }
            
            /// <summary>
            /// Gets the publish-from date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public System.Nullable<System.DateTime> GetPublishFrom() {
                return this.publishFrom;
            }
            
            /// <summary>
            /// Sets the publish-from date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetPublishFrom(System.Nullable<System.DateTime> a) {
                this.publishFrom = a;
            }
            
            /// <summary>
            /// Gets the publish-to date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public System.Nullable<System.DateTime> GetPublishTo() {
                return this.publishTo;
            }
            
            /// <summary>
            /// Sets the publish-to date.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetPublishTo(System.Nullable<System.DateTime> a) {
                this.publishTo = a;
            }
            
            /// <summary>
            /// Gets or sets a value indicating whether the time is shown.
            /// </summary>
            /// <value>Whether the time is shown.</value>
            public bool ShowTime {
                get {
                    return this.showTimeFlag;
                }
                set {
                    this.showTimeFlag = value;
                }
            }
        }
        
        /// <summary>
        /// Class ElementGroupRecord.
        /// </summary>
        private sealed class ElementGroupRecord {
            private int id;
            private int value;
            /// <summary>
            /// The single value of a drop-down parent, or the joined values of a check box list
            /// parent, as the control type says.
            /// </summary>
            private string values;
            private CFControlType controlType;
            
            /// <summary>
            /// Gets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public int GetId() {
                return this.id;
            }
            
            /// <summary>
            /// Sets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetId(int a) {
                this.id = a;
            }
            
            /// <summary>
            /// Gets the value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public int GetValue() {
                return this.value;
            }
            
            /// <summary>
            /// Sets the value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetValue(int a) {
                this.value = a;
            }
            
            /// <summary>
            /// Gets the values.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetValues() {
                return this.values;
            }
            
            /// <summary>
            /// Sets the values.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetValues(string a) {
                this.values = a;
            }
            
            /// <summary>
            /// Gets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public CFControlType GetControlType() {
                return this.controlType;
            }
            
            /// <summary>
            /// Sets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetControlType(CFControlType a) {
                this.controlType = a;
            }
        }
        
        /// <summary>
        /// Class CustomFieldItem.
        /// </summary>
        private sealed class CustomFieldItem {
            private int id;
            private int value;
            private string values;
            private int childFieldId;
            /// <summary>
            /// The control type of the parent field, which says whether value or values holds
            /// its choice.
            /// </summary>
            private CFControlType controlType;
            
            /// <summary>
            /// Gets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public int GetId() {
                return this.id;
            }
            
            /// <summary>
            /// Sets the id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetId(int a) {
                this.id = a;
            }
            
            /// <summary>
            /// Gets the value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public int GetValue() {
                return this.value;
            }
            
            /// <summary>
            /// Sets the value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetValue(int a) {
                this.value = a;
            }
            
            /// <summary>
            /// Gets the values.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetValues() {
                return this.values;
            }
            
            /// <summary>
            /// Sets the values.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetValues(string a) {
                this.values = a;
            }
            
            /// <summary>
            /// Gets the child field id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public int GetChildFieldId() {
                return this.childFieldId;
            }
            
            /// <summary>
            /// Sets the child field id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetChildFieldId(int a) {
                this.childFieldId = a;
            }
            
            /// <summary>
            /// Gets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public CFControlType GetControlType() {
                return this.controlType;
            }
            
            /// <summary>
            /// Sets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetControlType(CFControlType a) {
                this.controlType = a;
            }
        }
        
        /// <summary>
        /// Class CustomFieldFilter.
        /// </summary>
        private sealed class CustomFieldFilter {
            private string name;
            private string value;
            private CFControlType controlType;
            private EvriRen.Modules.LanraVexNews.CustomFields.MultiElementSearchViewType viewType;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="CustomFieldFilter"/> class.
            /// </summary>
            /// <param name="a">The a.</param>
            /// <param name="c">The c.</param>
            /// <param name="e">The e.</param>
            /// <param name="l">The l.</param>
            public CustomFieldFilter(string a, string c, CFControlType e, EvriRen.Modules.LanraVexNews.CustomFields.MultiElementSearchViewType l) {
                // The constructor parameters map as follows: a is the name, c the value, e the
                // control type and l the view type. The value is assigned last, but the order of
                // these setters does not matter because they are independent.
                this.SetName(a);
                this.SetControlType(e);
                this.SetViewType(l);
                this.SetValue(c);
            }
            
            /// <summary>
            /// Gets the name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetName() {
                return this.name;
            }
            
            /// <summary>
            /// Sets the name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetName(string a) {
                this.name = a;
            }
            
            /// <summary>
            /// Gets the value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetValue() {
                return this.value;
            }
            
            /// <summary>
            /// Sets the value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetValue(string a) {
                this.value = a;
            }
            
            /// <summary>
            /// Gets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public CFControlType GetControlType() {
                return this.controlType;
            }
            
            /// <summary>
            /// Sets the control type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetControlType(CFControlType a) {
                this.controlType = a;
            }
            
            /// <summary>
            /// Gets the view type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public EvriRen.Modules.LanraVexNews.CustomFields.MultiElementSearchViewType GetViewType() {
                return this.viewType;
            }
            
            /// <summary>
            /// Sets the view type.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetViewType(EvriRen.Modules.LanraVexNews.CustomFields.MultiElementSearchViewType a) {
                this.viewType = a;
            }
        }
        
        /// <summary>
        /// Class CategoryItem.
        /// </summary>
        private sealed class CategoryItem {
            private string categoryName;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="CategoryItem"/> class.
            /// </summary>
            /// <param name="a">The a.</param>
            public CategoryItem(string a) {
                // The category name can be set only through this constructor, because its setter
                // is private. That makes the name fixed once the item is created.
                this.SetCategoryName(a);
            }
            
            /// <summary>
            /// Gets the category name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetCategoryName() {
                return this.categoryName;
            }
            
            /// <summary>
            /// Sets the category name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            private void SetCategoryName(string a) {
                this.categoryName = a;
            }
        }
        
        /// <summary>
        /// Class AdvancedSearchCache.
        /// </summary>
        [System.Serializable()]
        public class AdvancedSearchCache {
            
            /// <summary>
            /// Field fieldsTemplateListCache.
            /// </summary>
            public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<EvriRen.Modules.LanraVexNews.CustomFields.CustomFieldInfo>> fieldsTemplateListCache;
            
            /// <summary>
            /// Field CategoryFieldsTemplateItems.
            /// </summary>
            public System.Collections.Generic.Dictionary<int, System.Nullable<int>> CategoryFieldsTemplateItems;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="AdvancedSearchCache"/> class.
            /// </summary>
            public AdvancedSearchCache() {
            }
        }
        
        /// <summary>
        /// Class ControlDescriptor.
        /// </summary>
        private class ControlDescriptor {
            private string controlId;
            private string inputId;
            private object data;
            private string labelText;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="ControlDescriptor"/> class.
            /// </summary>
            /// <param name="controlId">The id of the label.</param>
            /// <param name="inputId">The id of the input.</param>
            /// <param name="input">The input.</param>
            /// <param name="labelText">The text of the label.</param>
            public ControlDescriptor(string controlId, string inputId, object input, string labelText) {
                // The descriptor simply holds the four values; none of them is checked for null.
                this.SetControlId(controlId);
                this.SetInputId(inputId);
                this.SetData(input);
                this.SetLabelText(labelText);
            }
            
            /// <summary>
            /// Gets the control id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetControlId() {
                return this.controlId;
            }
            
            /// <summary>
            /// Sets the control id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetControlId(string a) {
                this.controlId = a;
            }
            
            /// <summary>
            /// Gets the input id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetInputId() {
                return this.inputId;
            }
            
            /// <summary>
            /// Sets the input id.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetInputId(string a) {
                this.inputId = a;
            }
            
            /// <summary>
            /// Gets the data.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public object GetData() {
                return this.data;
            }
            
            /// <summary>
            /// Sets the data.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetData(object a) {
                this.data = a;
            }
            
            /// <summary>
            /// Gets the label text.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public string GetLabelText() {
                return this.labelText;
            }
            
            /// <summary>
            /// Sets the label text.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName()]
            public void SetLabelText(string a) {
                this.labelText = a;
            }
        }
        
        /// <summary>
        /// Class ControlLocator.
        /// </summary>
        private partial class ControlLocator {
            private readonly System.Web.UI.WebControls.PlaceHolder container;
            private System.Collections.Generic.List<ViewLanraVexNewsSearch.ControlDescriptor> updates;
            private System.Collections.Generic.List<ViewLanraVexNewsSearch.ControlDescriptor> staticUpdates;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="ControlLocator"/> class.
            /// </summary>
            /// <param name="a">The a.</param>
            public ControlLocator(System.Web.UI.WebControls.PlaceHolder a) {
                // The container is fixed for the lifetime of the locator. All registered control
                // ids are looked up in this container when Render runs.
                this.container = a;
                this.updates = new System.Collections.Generic.List<ViewLanraVexNewsSearch.ControlDescriptor>();
                this.staticUpdates = new System.Collections.Generic.List<ViewLanraVexNewsSearch.ControlDescriptor>();
            }
            
            /// <summary>
            /// Registers an update for a label in the container.
            /// </summary>
            /// <param name="labelId">The id of the label.</param>
            /// <param name="inputId">The id of the input.</param>
            /// <param name="input">The input.</param>
            /// <param name="labelText">The text of the label.</param>
            public void AddUpdate(string labelId, string inputId, object input, string labelText) {
                this.updates.Add(new ViewLanraVexNewsSearch.ControlDescriptor(labelId, inputId, input, labelText));
            }
            
            /// <summary>
            /// Registers an update for a fixed client id.
            /// </summary>
            /// <param name="a">The a.</param>
            /// <param name="c">The c.</param>
            /// <param name="e">The e.</param>
            public void AddStaticUpdate(string a, string c, object e) {
                // Static updates always carry a null label text, so Render never rewrites the text
                // of their targets.
                this.staticUpdates.Add(new ViewLanraVexNewsSearch.ControlDescriptor(a, c, e, null));
            }
            
            /// <summary>
            /// Applies all registered updates.
            /// </summary>
            public void Render() {
                // Regular updates are applied before static ones. Keep this order if a static
                // update depends on the output of a regular one.
                foreach (ViewLanraVexNewsSearch.ControlDescriptor descriptor in this.updates) {
                    // FindControl searches only the container's naming scope. An id that is not
                    // found, or that names something other than a Label, is skipped without any
                    // error.
                    System.Web.UI.WebControls.Label label = (this.container.FindControl(descriptor.GetControlId()) as System.Web.UI.WebControls.Label);
                    if ((label != null)) {
                        // The label text is replaced only when a new text is given. Otherwise the
                        // existing text stays, and only the field attribute below is applied.
                        if ((string.IsNullOrEmpty(descriptor.GetLabelText()) == false)) {
                            label.Text = (StringTable.LocalizedStringTable.GetString(23846) 
                                        + (this.GetFieldClientId(descriptor) 
                                        + (StringTable.LocalizedStringTable.GetString(2000) 
                                        + (descriptor.GetLabelText() + StringTable.LocalizedStringTable.GetString(23874)))));
                        }
                        // The label's rendered ClientID is used here, not the registered id,
                        // because the client-side markup refers to the rendered id.
                        this.SetFieldAttribute(descriptor, label.ClientID, label);
                    }
                }
                foreach (ViewLanraVexNewsSearch.ControlDescriptor descriptor in this.staticUpdates) {
                    // No label is available for static updates, so the registered id is used
                    // directly as the client id and a null label is passed.
                    this.SetFieldAttribute(descriptor, descriptor.GetControlId(), null);
                }
            }
        }
    }
}
#pragma warning restore 1591
