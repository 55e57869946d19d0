/*
 * Builds the search module during page init. Page_Init loads the search settings for this portal
 * and module, then decides whether the module is shown, using Visibility and whether the query
 * string carries an integer under one key. For a visible module it sets the title, the culture and
 * the social query, parses DisplayResults into the results tab and module ids, and loads portal
 * and module settings for Filter and Advanced searches. It then prepares either the advanced
 * search or the simple search box. AddCustomFieldControl renders one custom field as a radio
 * button list in phCustomFields, reading the shared cultureCode and controlIndex fields. Setup
 * errors are logged through DataAccess.LogException, and administrators see a warning in
 * litSettingsInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Search
{
    /// <summary>
    /// UC used to display search box.
    /// </summary>
    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {
        #region Custom Fields

        /// <summary>
        /// Render multielement custom field.
        /// </summary>
        /// <param name="customFieldInfo">Custom definition field data.</param>
        /// <param name="Fields">Search term fields.</param>
        /// <param name="edit">Flag.</param>
        private void AddCustomFieldControl(CustomFieldInfo customFieldInfo,
            List<FieldValuePair> Fields, bool edit)
        {
            // searchContext holds the field definition so that its MatchesFieldId can serve as the
            // Where predicate when edit mode looks up the saved search term for this field.
            FieldSearchContext searchContext = new FieldSearchContext();
            searchContext.customFieldInfo = customFieldInfo;

            // The field's Token is written as raw markup inside the container div, ahead of the
            // label and the list.
            phCustomFields.Controls.Add(new LiteralControl("<div class=\"customFieldContainer\">"
                + customFieldInfo.Token + "</div>"));

            // Elements are fetched for cultureCode, which Page_Init switches to the current thread
            // culture only when that culture differs from the portal default and the portal has
            // more than one locale.
            List<CFMultiElementInfo> elements = customFieldInfo.Elements(cultureCode);

            RadioButtonList rblElements = new RadioButtonList();
            // The ID joins controlIndex and CustomFieldID, so the list is unique among the
            // phCustomFields controls. For example, controlIndex 3 and field 17 give
            // "3_17_radioButtonList". The label ID below follows the same pattern with "_label".
            rblElements.ID = controlIndex
                + "_" + customFieldInfo.CustomFieldID + "_radioButtonList";

            if (elements.Any() == true)
            {
                rblElements.RepeatDirection = RepeatDirection.Horizontal;
                rblElements.RepeatLayout = RepeatLayout.Flow;

                foreach (CFMultiElementInfo element in elements)
                {
                    rblElements.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                    // Setting SelectedValue clears any earlier selection. If several elements have
                    // DefSelected, the last one in the list ends up selected.
                    if (element.DefSelected == true)
                    {
                        rblElements.SelectedValue = element.FieldElementID.ToString();
                    }                
                }
                // In edit mode the saved search term overrides the defaults. Setting Selected on a
                // ListItem does not clear other items, so the default is cleared first and only
                // the saved item stays marked.
                if (edit == true)
                {
                    // FirstOrDefault returns null when no saved pair matches this field, and the
                    // default selection then stays as it is.
                    var field = Fields
                            .Where(searchContext.MatchesFieldId)
                            .FirstOrDefault();
                    if (field != null)
                    {
                        foreach (ListItem li in rblElements.Items)
                        {
                            // GetSecond is compared with the item values, which are FieldElementID
                            // strings. A saved value that matches no element leaves the default
                            // selection untouched.
                            if (li.Value == field.GetSecond())
                            {
                                rblElements.ClearSelection();
                                li.Selected = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no elements, the list gets a single placeholder item with an empty value
                // and is disabled. The field still appears on the page but nothing in it can be
                // chosen.
                rblElements.Items.Add(new ListItem(StringTable.LocalizedStringTable.GetString(2030), ""));
                rblElements.Enabled = false;
            }

            // A label is rendered only when ShowLabel is set and LabelValue has text. Otherwise
            // the list appears without a label.
            if (customFieldInfo.ShowLabel == true && string.IsNullOrEmpty(customFieldInfo.LabelValue) == false)
            {
                Label lblLabel = new Label();
                lblLabel.ID = controlIndex
                    + "_" + customFieldInfo.CustomFieldID + "_label";
                lblLabel.ToolTip = customFieldInfo.LabelHelp;

                // Text is never set on lblLabel here. LabelValue, wrapped in strings 152 and 168,
                // is passed to AddUpdate together with the label ID, the list ID and the list
                // itself.
                GetControlLocator().AddUpdate(lblLabel.ID, rblElements.ID, rblElements, StringTable.LocalizedStringTable.GetString(152)
                    + customFieldInfo.LabelValue + StringTable.LocalizedStringTable.GetString(168));
                phCustomFields.Controls.Add(new LiteralControl(StringTable.LocalizedStringTable.GetString(2044)));
                phCustomFields.Controls.Add(lblLabel);
                lblLabel.Dispose();
                phCustomFields.Controls.Add(new LiteralControl(StringTable.LocalizedStringTable.GetString(168)));
            }
            phCustomFields.Controls.Add(new LiteralControl(StringTable.LocalizedStringTable.GetString(2128)));
            // Each item's text, including the placeholder, is wrapped in the same strings 152 and
            // 168 as the label and gets an inline float style so the items line up. This runs
            // after the edit-mode selection and changes only Text, so the values and selection
            // keep working.
            foreach (ListItem li in rblElements.Items)
            {
                li.Text = StringTable.LocalizedStringTable.GetString(152) + li.Text + StringTable.LocalizedStringTable.GetString(168);
                li.Attributes.Add("style", "display:block;float:left;");
            }
            // The list is added only after its items are wrapped. It sits between the literal
            // strings 2128 before it and 1586 and 168 after it.
            phCustomFields.Controls.Add(rblElements);
            phCustomFields.Controls.Add(new LiteralControl(StringTable.LocalizedStringTable.GetString(1586)));
            phCustomFields.Controls.Add(new LiteralControl(StringTable.LocalizedStringTable.GetString(168)));
        }

        #endregion

        /// <summary>
        /// Loads search settings, determines module visibility and prepares the search box.
        /// </summary>
        protected void Page_Init()
        {
            resourceManager = new ResourceManager(Page);
            // The settings are stored with SetSearchSettings and read back through
            // GetSearchSettings for the rest of the method. A null result sends control to the
            // final else branch.
            SetSearchSettings(new SearchController().GetSearchSettings(PortalId, ModuleId));
            if (GetSearchSettings() != null)
            {
                // Editors always get the module. For other users, only Visibility.Always skips the
                // query-string checks below.
                if (!IsEditable && GetSearchSettings().Visibility != Visibility.Always)
                {
                    // DetailsOnly hides the module unless the query string has a value under key
                    // 2352 that parses as an integer. For example, a missing value or "abc" hides
                    // it, while "42" keeps it.
                    if (GetSearchSettings().Visibility == Visibility.DetailsOnly)
                    {
                        int articleId;
                        if (Request.QueryString[StringTable.LocalizedStringTable.GetString(2352)] == null
                            || !int.TryParse(Request.QueryString[StringTable.LocalizedStringTable.GetString(2352)], out articleId))
                        {
                            isModuleVisible = false;
                        }
                    }
                    else
                    {
                        int articleId;
                        // HideOnDetails is the reverse: the module is hidden when that value is
                        // present and parses. Any other Visibility value leaves isModuleVisible
                        // untouched here.
                        if (GetSearchSettings().Visibility == Visibility.HideOnDetails
                            && Request.QueryString[StringTable.LocalizedStringTable.GetString(2352)] != null
                            && int.TryParse(Request.QueryString[StringTable.LocalizedStringTable.GetString(2352)], out articleId))
                        {
                            isModuleVisible = false;
                        }
                    }
                }

                if (isModuleVisible)
                {
                    // The localized title is looked up with a key built around ModuleId. It
                    // replaces ModuleTitle only when non-empty text comes back.
                    string moduleTitle = _(StringTable.LocalizedStringTable.GetString(2374) + ModuleId + StringTable.LocalizedStringTable.GetString(2402));
                    if (!string.IsNullOrEmpty(moduleTitle))
                    {
                        ModuleConfiguration.ModuleTitle = moduleTitle;
                    }
                    // For example, a portal whose default is en-US, with two locales and the
                    // thread culture de-DE, gives cultureCode "de-DE". A single-locale portal
                    // keeps the earlier cultureCode.
                    if (PortalSettings.DefaultLanguage != Thread.CurrentThread.CurrentCulture.Name
                        && new LocaleController().GetLocales(PortalId).Count > 1)
                    {
                        cultureCode = Thread.CurrentThread.CurrentCulture.Name;
                    }
                    if (GetSearchSettings().IsSocialInstance)
                    {
                        // socialUserId and socialGroupId are filled through out parameters.
                        // hasSocialQuery is only ever cleared here, when no social query string
                        // comes back, and is never set to true.
                        socialQueryString = CommonView.GetSocialQueryString(Request, out socialUserId, out socialGroupId);
                        if (string.IsNullOrEmpty(socialQueryString))
                        {
                            hasSocialQuery = false;
                        }
                    }
                    // The outer try logs any exception from the rest of the setup, including
                    // settings loading and InitAdvancedSearch, under string 3110 and does not
                    // rethrow. The page goes on with whatever controls were set before the
                    // failure.
                    try
                    {
                        try
                        {
                            // Imported settings are shown only as a warning to administrators and
                            // superusers. For them, parsing DisplayResults is skipped, so
                            // resultsTabId and resultsModuleId keep their earlier values.
                            if (GetSearchSettings().Imported
                                && (UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || UserInfo.IsSuperUser))
                            {
                                isAdvancedMode = true;
                                litSettingsInfo.Visible = true;
                                litSettingsInfo.Text = StringTable.LocalizedStringTable.GetString(2416)
                                    + _(StringTable.LocalizedStringTable.GetString(2466))
                                    + StringTable.LocalizedStringTable.GetString(2512);
                            }
                            else
                            {
                                // Both values start from this page and module. int.TryParse writes
                                // 0 to its out argument when it fails, so after a failed parse
                                // resultsTabId and resultsModuleId are 0, not these defaults.
                                // Later code that reads resultsModuleId, such as the settings
                                // lookup for Filter and Advanced searches, then gets 0.
                                resultsTabId = base.TabId;
                                resultsModuleId = ModuleId;
                                string displayResults = GetSearchSettings().DisplayResults;
                                // DisplayResults is read as two integers split at the first
                                // separator: the text before it becomes resultsTabId and the text
                                // after it becomes resultsModuleId. If the separator is missing,
                                // IndexOf returns -1 and Substring throws, so the outer catch
                                // shows the settings warning to administrators and logs the error.
                                if (int.TryParse(displayResults.Substring(0, displayResults.IndexOf(StringTable.LocalizedStringTable.GetString(2528))), out resultsTabId)
                                    && int.TryParse(displayResults.Substring(displayResults.IndexOf(StringTable.LocalizedStringTable.GetString(2528)) + 1), out resultsModuleId))
                                {
                                    // Only administrators and superusers get the module validity
                                    // check. A failing check shows them the warning built from
                                    // string 2560.
                                    if (UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || UserInfo.IsSuperUser)
                                    {
                                        if (!_IsModuleValid(resultsModuleId, resultsTabId, StringTable.LocalizedStringTable.GetString(2534)))
                                        {
                                            isAdvancedMode = true;
                                            litSettingsInfo.Visible = true;
                                            litSettingsInfo.Text = StringTable.LocalizedStringTable.GetString(2416)
                                                + _(StringTable.LocalizedStringTable.GetString(2560))
                                                + StringTable.LocalizedStringTable.GetString(2512);
                                        }
                                    }
                                    // displayResultsModuleId is set whenever both numbers parse,
                                    // even when the module check fails for an administrator. Other
                                    // users never get that check, so a link to a module that does
                                    // not exist still carries its id.
                                    displayResultsModuleId = resultsModuleId;
                                }
                                else if (UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || UserInfo.IsSuperUser)
                                {
                                    // A parse failure shows administrators the same 2594 warning
                                    // as the exception path below. Other users get no message.
                                    isAdvancedMode = true;
                                    litSettingsInfo.Visible = true;
                                    litSettingsInfo.Text = StringTable.LocalizedStringTable.GetString(2416)
                                        + _(StringTable.LocalizedStringTable.GetString(2594))
                                        + StringTable.LocalizedStringTable.GetString(2512);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The warning is shown only to administrators and superusers, but the
                            // exception is logged under string 2638 for every user.
                            if (UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || UserInfo.IsSuperUser)
                            {
                                isAdvancedMode = true;
                                litSettingsInfo.Visible = true;
                                litSettingsInfo.Text = StringTable.LocalizedStringTable.GetString(2416)
                                    + _(StringTable.LocalizedStringTable.GetString(2594))
                                    + StringTable.LocalizedStringTable.GetString(2512);
                            }
                            DataAccess.LogException(ex, StringTable.LocalizedStringTable.GetString(2638), UserId, PortalSettings);
                        }

                        // Portal settings, module settings and permissions are loaded only for
                        // Filter and Advanced searches. They are looked up for the results module
                        // in resultsModuleId, not for this module.
                        if (GetSearchSettings().SearchType == SearchType.Filter || GetSearchSettings().SearchType == SearchType.Advanced)
                        {
                            SettingsController settingsController = new SettingsController();
                            newsPortalSettings = settingsController.GetPortalSettings(PortalId);
                            moduleSettings = settingsController.GetModuleSettings(newsPortalSettings, resultsModuleId);
                            modulePermissions = new PermissionsController().GetPermissions(PortalSettings, UserInfo, moduleSettings);
                        }
                        // The advanced panel starts hidden, and only the Advanced type calls
                        // InitAdvancedSearch. A Filter search enters neither branch below, so it
                        // gets neither the advanced setup nor the simple box.
                        pnlAdvancedSearch.Visible = false;
                        if (GetSearchSettings().SearchType == SearchType.Advanced)
                        {
                            InitAdvancedSearch();
                        }
                        else if (GetSearchSettings().SearchType == SearchType.Simple)
                        {
                            // ExtraQuery depends on what is searched. Both articles and events
                            // with a day limit give 2800 plus the days, while both without a limit
                            // leave ExtraQuery unset here. Articles only give 2814. Events only
                            // give 2828 plus the days, or 2852 without a limit, so events only
                            // with a limit of 30 give string 2828 followed by "30". Neither type
                            // leaves it unset.
                            if (GetSearchSettings().SearchArticles && GetSearchSettings().SearchEvents)
                            {
                                if (GetSearchSettings().SearchEventsLimitByDays.HasValue)
                                {
                                    ExtraQuery = StringTable.LocalizedStringTable.GetString(2800) + GetSearchSettings().SearchEventsLimitByDays;
                                }
                            }
                            else if (GetSearchSettings().SearchArticles)
                            {
                                ExtraQuery = StringTable.LocalizedStringTable.GetString(2814);
                            }
                            else if (GetSearchSettings().SearchEvents)
                            {
                                if (GetSearchSettings().SearchEventsLimitByDays.HasValue)
                                {
                                    ExtraQuery = StringTable.LocalizedStringTable.GetString(2828) + GetSearchSettings().SearchEventsLimitByDays;
                                }
                                else
                                {
                                    ExtraQuery = StringTable.LocalizedStringTable.GetString(2852);
                                }
                            }
                            // The CssClass is string 2866 followed by SearchButtonPosition. An
                            // empty position appends nothing, and a null one also concatenates as
                            // empty.
                            pnlSimpleSearch.CssClass = StringTable.LocalizedStringTable.GetString(2866)
                                + (GetSearchSettings().SearchButtonPosition == "" ? "" : GetSearchSettings().SearchButtonPosition);
                            pnlSimpleSearch.Visible = true;
                            // The text box, the button and the required validator share one
                            // validation group built from ModuleId. A postback from this search
                            // box therefore validates only its own controls and not those of other
                            // modules on the page.
                            tbSearchText.ValidationGroup = StringTable.LocalizedStringTable.GetString(408) + ModuleId;
                            btnSearch.ValidationGroup = StringTable.LocalizedStringTable.GetString(408) + ModuleId;
                            rfvtbSearchText.ValidationGroup = StringTable.LocalizedStringTable.GetString(408) + ModuleId;
                            // When the query string has any value under key 2896, the
                            // required-field check is switched off and the search can be submitted
                            // with empty text.
                            if (Request.QueryString[StringTable.LocalizedStringTable.GetString(2896)] != null)
                            {
                                rfvtbSearchText.Enabled = false;
                            }
                            // Three optional localized values become text-box attributes under
                            // names taken from the string table. Each one is added only when its
                            // localized text is non-empty.
                            string firstAttribute = _(StringTable.LocalizedStringTable.GetString(2918));
                            if (!string.IsNullOrEmpty(firstAttribute))
                            {
                                tbSearchText.Attributes.Add(StringTable.LocalizedStringTable.GetString(2962), firstAttribute);
                            }
                            string secondAttribute = _(StringTable.LocalizedStringTable.GetString(2988));
                            if (!string.IsNullOrEmpty(secondAttribute))
                            {
                                tbSearchText.Attributes.Add(StringTable.LocalizedStringTable.GetString(3026), secondAttribute);
                            }
                            string thirdAttribute = _(StringTable.LocalizedStringTable.GetString(3040));
                            if (!string.IsNullOrEmpty(thirdAttribute))
                            {
                                tbSearchText.Attributes.Add(StringTable.LocalizedStringTable.GetString(3086), thirdAttribute);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DataAccess.LogException(ex, StringTable.LocalizedStringTable.GetString(3110), UserId, PortalSettings);
                    }
                }
                else
                {
                    // A module hidden by the visibility rules gets VisibilityState.None, and its
                    // container is hidden as well.
                    ModuleConfiguration.Visibility = VisibilityState.None;
                    ContainerControl.Visible = false;
                }
            }
            else
            {
                // Without settings, editors see lblMessage and the method returns before anything
                // is hidden. Other users get the module hidden in the same way as a module that is
                // not visible.
                if (IsEditable)
                {
                    lblMessage.Visible = true;
                    return;
                }
                ModuleConfiguration.Visibility = VisibilityState.None;
                ContainerControl.Visible = false;
            }
        }

        /// <summary>
        /// Returns the size in bytes of the object's binary serialization.
        /// </summary>
        /// <param name="a">Object to measure.</param>
        /// <returns>Serialized size in bytes.</returns>
        private Int32 GetSerializedSize(object a)
        {
            // The result is the length of the MemoryStream buffer after BinaryFormatter writes the
            // whole object graph of a. The object must be serializable, or Serialize throws.
            var bf = new BinaryFormatter();
            var ms = new System.IO.MemoryStream();
            bf.Serialize(ms, a);
            byte[] arr = ms.ToArray();
            return arr.Length;
        }
    }
}
