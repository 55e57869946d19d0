/*
 * Renders the search module's client-side output during pre-render, and only when search settings
 * exist and the module is visible. It first applies the theme and style, then takes one of three
 * branches by SearchType. Filter mode runs a by-letter query, cached for anonymous visitors, and
 * writes a list of letter links with counts. Advanced mode registers scripts and builds script
 * blocks for list-box watermarks, category autocomplete, date pickers, range sliders and field
 * dependencies, then writes hidden-field values used by later AJAX requests. Simple mode builds
 * the autocomplete script for the search box and refills it from the query string. Most blocks are
 * written inline only on the first request, while asynchronous postbacks register ScriptManager
 * startup scripts.
 */
namespace EvriRen.Modules.LanraVexNews.Search
{
    using EvriRen.Modules.LanraVexNews.Library.Core;

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    using System.IO;
    using System.Threading;
    using System.Globalization;

    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Framework;
    using DotNetNuke.Entities.Modules;
    using DotNetNuke.Entities.Modules.Actions;
    using DotNetNuke.Security;
    using DotNetNuke.Common;


    using EvriRen.Modules.LanraVexNews.CustomFields;
    using EvriRen.Modules.LanraVexNews.Common.View;

    using Strings = global::StringTable.LocalizedStringTable;

    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {
        /// <summary>
        /// The theme block always runs first. After it, only one SearchType branch does its work,
        /// and the Filter branch returns before the others are checked. Collections such as
        /// customFields, categoryItems, filterItems, dateRanges, elementGroups and customFieldItems
        /// are read here but never filled here.
        /// </summary>
        protected override void OnPreRender(System.EventArgs e)
        {
            // GetSearchSettings() is checked for null only here. The code below calls it many more
            // times and reads its properties directly.
            if (this.GetSearchSettings() != null && this.isModuleVisible)
            {
                // A failure anywhere in the theme setup is logged rather than thrown, so the page
                // still renders. If an exception is raised before the assignment, MainDivClass
                // keeps whatever value it had before.
                try
                {
                    // Apply Theme and Style
                    this.resourceManager.SetTheme(Strings.GetString(7770) + this.GetSearchSettings().SearchTemplate + "/style");
                    // The theme path and the style file are both set before LoadThemeAndStyle is
                    // called, and the style classes are generated only after loading.
                    this.resourceManager.SetStyleFromFilename(this.GetSearchSettings().DisplayStyle);
                    this.resourceManager.LoadThemeAndStyle();
                    // styles may be empty. In that case the class string below leaves out both the
                    // separator and the extra classes.
                    var styles = this.resourceManager.GenerateStyleClasses();
                    // The class string is built from the theme name, this module's id and the
                    // optional style classes. With empty styles it ends right after the module-id
                    // part.
                    this.MainDivClass = Strings.GetString(7858) + this.resourceManager.ThemeName + Strings.GetString(7880) + Strings.GetString(7934) + this.ModuleId + Strings.GetString(8002) + (String.IsNullOrEmpty(styles) ? "" : Strings.GetString(8048) + styles);
                }
                catch (Exception ex) { DataAccess.LogException(ex, "Unable to apply custom style or theme.", this.UserId, this.PortalSettings); }
                // The advanced-mode stylesheet is registered for every SearchType, even when the
                // theme block above failed.
                if (this.isAdvancedMode)
                    this.resourceManager.RegisterStyleSheet(Strings.GetString(8168));
                #region SearchPage
                // Filter mode builds a letter index from a SearchByLetter query, writes it to
                // litSearchByLetter and returns.
                if (this.GetSearchSettings().SearchType == SearchType.Filter)
                {
                    var html = new StringBuilder();
                    // Exits when either setting object is null, as both are read below.
                    if (this.newsPortalSettings == null || this.moduleSettings == null) return;

                    // The options object carries the user, portal, culture, paging and optional
                    // social ids into SearchByLetter.
                    var dalOptions = new CustomFields.CustomFieldsDB.CustomFieldsSearchOptions();
                    dalOptions.UserInfo = this.UserInfo;

                    // The only value set on this filter is the partial SQL that the helper builds
                    // for the current culture.
                    var filter = new EvriRen.Modules.LanraVexNews.CustomFields.CustomFieldsFilter();
                    // The helper supplies the alphabet list, the partial SQL and the overall count
                    // used below, all based on portal and search settings.
                    var helper = new EvriRen.Modules.LanraVexNews.Library.Core.SearchController.SearchByLetterHelper(this.PortalSettings, this.GetSearchSettings());
                    filter.PartialSql = helper.GetPartialSql(this.cultureCode);

                    dalOptions.PortalID = this.PortalId;
                    dalOptions.ArticlesQuery = String.Empty;
                    // Paging is fixed to one window of ten items: items 1 to 10, with
                    // NumberOfItemsToList set to 10.
                    dalOptions.ItemsFrom = 1;
                    dalOptions.ItemsTo = 10;
                    dalOptions.NumberOfItemsToList = 10;
                    dalOptions.LocaleCode = this.cultureCode;
                    dalOptions.DaylightSavingTime = this.newsPortalSettings.DaylightSavingTime;
                    // Both ids stay 0 unless the social branch below assigns them through its out
                    // parameters.
                    int groupID = 0, userID = 0;

                    // Social groups
                    if (this.GetSearchSettings().IsSocialInstance)
                    {
                        // In a social instance the query string also yields the social query
                        // string into its field.
                        this.socialQueryString = CommonView.GetSocialQueryString(Request, out userID, out groupID);
                    }

                    // Only positive ids are passed on, so 0 or a negative id leaves DNNUserID and
                    // DNNGroupID unset.
                    if (userID > 0)
                        dalOptions.DNNUserID = userID;
                    // The same positive-only rule applies to the group id.
                    if (groupID > 0)
                        dalOptions.DNNGroupID = groupID;

                    // For signed-in users this stays null past the cache block, so they always get
                    // a fresh query.
                    List<SearchLetter> searchResults = null;
                    // cache results if user is anonymous
                    if (this.UserInfo.UserID == -1)
                    {
                        // The key comes from the search settings plus the portal id and culture
                        // code. Anonymous visitors in the same portal and culture therefore read
                        // the same list. An entry of another type also yields null through the as
                        // cast.
                        searchResults = DataCache.GetCache(this.GetSearchSettings().ContentCacheKey(this.PortalId, this.cultureCode)) as List<SearchLetter>;
                        // On a cache miss the query runs once and its result is stored under the
                        // same key for later anonymous requests.
                        if (searchResults == null)
                        {
                            // The data controller is built from the portal settings, the user and
                            // the portal's daylight-saving setting, and it receives the module
                            // settings, permissions, search settings, filter and options.
                            searchResults = new NewsDataController(this.PortalSettings, this.UserInfo, this.newsPortalSettings.DaylightSavingTime).SearchByLetter(PortalId, this.moduleSettings, this.modulePermissions, this.GetSearchSettings(), filter, dalOptions);
                            edsCacheManager.SetCache(this.GetSearchSettings().ContentCacheKey(PortalId, this.cultureCode), searchResults);
                        }
                    }

                    // This is the query path for signed-in users. It also repeats the query if the
                    // anonymous path still ended with null.
                    if (searchResults == null)
                        searchResults = new NewsDataController(this.PortalSettings, this.UserInfo, this.newsPortalSettings.DaylightSavingTime).SearchByLetter(PortalId, this.moduleSettings, this.modulePermissions, this.GetSearchSettings(), filter, dalOptions);

                    // Results are split into three groups: first characters found in the helper's
                    // alphabet, numeric first characters, and everything else.
                    var listOfLetters = new List<SearchLetter>();
                    var listOfNumbers = new List<SearchLetter>();
                    var listWithoutStarts = new List<SearchLetter>();

                    for (int i = 0; i < searchResults.Count; i++)
                    {
                        // This membership test ignores case. The per-letter count further down
                        // compares StartsWith to the alphabet entry with exact equality.
                        if (System.Linq.Enumerable.Contains(helper.SearchAlphabetList, searchResults[i].StartsWith, StringComparer.InvariantCultureIgnoreCase))
                        {
                            listOfLetters.Add(searchResults[i]);
                        }
                        else
                        {
                            // A StartsWith of "7" or "12" parses and goes to the numbers group. A
                            // null, empty or non-digit value fails TryParse and goes to the
                            // without-starts group.
                            int number = 0;
                            if (Int32.TryParse(searchResults[i].StartsWith, out number))
                                listOfNumbers.Add(searchResults[i]);

                            else
                                listWithoutStarts.Add(searchResults[i]);
                        }
                    }

                    #region CurrentModeCheck
                    // The raw query value is lowercased, then URL-decoded, then trimmed. A missing
                    // parameter gives null, so nothing can be marked as selected.
                    string searchText = this.Request.QueryString[Strings.GetString(2896)] != null ? System.Web.HttpUtility.UrlDecode(this.Request.QueryString[Strings.GetString(2896)].ToLower()).Trim() : null;
                    string selectedLetter = null;

                    // A letter is marked selected only when the module id in the URL equals this
                    // ModuleId and the search text is non-empty. That keeps other search modules
                    // on the page unaffected.
                    int moduleIdInUrl = 0;
                    if (StringHelpers.TryParseIntPrimaryKeySql(this.Request.QueryString[Strings.GetString(8270)], out moduleIdInUrl) && moduleIdInUrl == this.ModuleId && !String.IsNullOrEmpty(searchText))
                    {
                        // Only the three special keys or an alphabet entry (compared without case)
                        // are accepted. Any other text leaves selectedLetter null. Because
                        // searchText was lowercased, selectedLetter is lowercase too, which is why
                        // the alphabet loop compares against letter.ToLower().
                        if (searchText == Strings.GetString(8282) || searchText == Strings.GetString(8292) || searchText == Strings.GetString(8302) || helper.SearchAlphabetList.Contains(searchText, StringComparer.InvariantCultureIgnoreCase))
                        {
                            selectedLetter = searchText;
                        }
                    }

                    #endregion

                    // Each BuildLetterLink call appends one entry inside this wrapper. The order
                    // is the overall link, the numbers link, every alphabet entry, and finally the
                    // without-starts link.
                    html.Append("<ul class=\"letters_wrap\">");
                    // The overall link's count comes from helper.GetAllCount over the whole result
                    // list, not from adding up the three groups.
                    html.Append(this.BuildLetterLink(this._(Strings.GetString(8414), true), Strings.GetString(8464), helper.GetAllCount(searchResults), selectedLetter == Strings.GetString(8282)));
                    // The numbers link adds up StartTagCount across all numeric groups. For
                    // example, "1" with 3 and "2" with 4 gives 7.
                    html.Append(this.BuildLetterLink(this._(Strings.GetString(8474), true), Strings.GetString(8292), listOfNumbers.Sum(x => x.StartTagCount), selectedLetter == Strings.GetString(8292)));

                    // Every alphabet entry gets a link in the helper's order, including letters
                    // that have no results.
                    foreach (string letter in helper.SearchAlphabetList)
                    {
                        // When no result matches the letter, FirstOrDefault over ints yields 0. If
                        // several results share a letter, only the first one's count is used.
                        html.Append(this.BuildLetterLink(letter, letter, listOfLetters.Where(x => x.StartsWith == letter).Select(x => x.StartTagCount).FirstOrDefault(), selectedLetter == letter.ToLower()));
                    }

                    // The last link adds up the counts of results that are neither alphabet
                    // letters nor numbers.
                    html.Append(this.BuildLetterLink(this._(Strings.GetString(8518), true), Strings.GetString(8302), listWithoutStarts.Sum(x => x.StartTagCount), selectedLetter == Strings.GetString(8302)));
                    html.Append("</ul>");
                    // The built markup replaces the literal's text. The return then skips the
                    // Advanced and Simple branches.
                    this.litSearchByLetter.Text = html.ToString();
                    return;
                }
                #endregion

                #region DropDownMode
                // Advanced mode registers scripts and builds one script block in a div, plus a
                // separate autocomplete div. It then writes hidden-field values for the
                // dependent-field AJAX logic.
                if (this.GetSearchSettings().SearchType == SearchType.Advanced)
                {
                    #region include js
                    // The control locator renders only when it exists. Nothing else in this branch
                    // depends on it.
                    if (this.GetControlLocator() != null)
                        this.GetControlLocator().Render();

                    // Each item of a collapsed checkbox list gets a choosedValue attribute of "0".
                    // Lists that cannot be found by the field name are skipped.
                    if (this.customFields.Any(x => IsCollapsedCheckBoxList(x)))
                    {
                        foreach (var field in this.customFields.Where(x => IsCollapsedCheckBoxList(x)).ToList())
                        {
                            var checkBoxList = this.phCustomFields.FindControl(field.GetName()) as CheckBoxList;
                            if (checkBoxList != null)
                                foreach (ListItem chb in checkBoxList.Items)
                                {
                                    chb.Attributes.Add("choosedValue", "0");
                                }
                        }
                    }

                    // Fields that pass IsCheckboxFilter are treated as list boxes and looked up
                    // below by field name.
                    var watermarkFields = this.customFields.Where(x => IsCheckboxFilter(x)).ToList();
                    // The jQuery script is registered once if any categories, filter items, date
                    // ranges or watermark fields exist.
                    if (this.categoryItems.Any() || this.filterItems.Any() || this.dateRanges.Any() || watermarkFields.Any())
                        this.resourceManager.RegisterJqueryScript(Strings.GetString(8598), Strings.GetString(8620));
                    #endregion

                    // sb collects the whole script block. The div marked with ednpopulate carries
                    // it and is added to phincludeParentDDLJavaScript at the end of the branch.
                    var sb = new StringBuilder();
                    var htmlDiv = new HtmlGenericControl("div");
                    htmlDiv.Attributes.Add("ednpopulate", "1");

                    // These opening parts are matched by the closing part appended just before the
                    // div is filled.
                    sb.Append(Strings.GetString(8798));
                    sb.Append(Strings.GetString(8830));

                    // For each list box that is found, one init segment is appended with its
                    // ClientID. The field's current value is added only when it is non-empty.
                    if (watermarkFields.Count > 0)
                    {
                        this.resourceManager.RegisterScript(Strings.GetString(9386));
                        sb.Append(Strings.GetString(9536));
                        sb.Append(Strings.GetString(9916));

                        foreach (var field in watermarkFields)
                        {
                            var listBox = this.phCustomFields.FindControl(field.GetName()) as ListBox;
                            // The value is passed through EscapeJavaScriptString before it is
                            // placed inside the script text.
                            if (listBox != null)
                                sb.Append(Strings.GetString(10006) + listBox.ClientID + Strings.GetString(10026) + (String.IsNullOrEmpty(field.GetValue()) ? "" : Strings.GetString(10226) + StringHelpers.EscapeJavaScriptString(field.GetValue()) + Strings.GetString(10260)) + Strings.GetString(10266));
                        }

                        sb.Append(Strings.GetString(10284));

                        // During an asynchronous postback each list box also gets a startup script
                        // registered with ScriptManager. It is keyed by the list box's ClientID,
                        // so each list box is registered only once per request.
                        if (this.IsPostBack && ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
                        {
                            foreach (var field in watermarkFields)
                            {
                                var listBox = this.phCustomFields.FindControl(field.GetName()) as ListBox;
                                if (listBox != null)
                                    ScriptManager.RegisterStartupScript(listBox, listBox.GetType(), listBox.ClientID, Strings.GetString(10300) + listBox.ClientID + Strings.GetString(10358) + StringHelpers.EscapeJavaScriptString(field.GetValue()) + Strings.GetString(10370), true);
                            }
                        }
                    }

                    #region Autocomplete Script
                    // Category autocomplete builds one script segment for each category text box,
                    // in its own div inside phincludeAutoComplete.
                    if (this.categoryItems.Any())
                    {
                        // In this branch the type value is fixed. The Simple branch instead picks
                        // it from SearchWay.
                        string globalType = Strings.GetString(10380);
                        this.resourceManager.RegisterScript(Strings.GetString(10388));

                        var htmlForAutoComplete = new StringBuilder();
                        var autoCompleteDiv = new HtmlGenericControl("div");
                        autoCompleteDiv.Attributes.Add("ednpopulate", "1");

                        // Additional Query string params
                        string additionalQueryStringParams = null;
                        // The extra parameters depend on the search scope. With articles and
                        // events, they are set only when a day limit exists. With articles only, a
                        // fixed value is used. With events only, the value includes the limit if
                        // there is one and is fixed otherwise. With neither, the value stays null
                        // and nothing is added.
                        if (this.GetSearchSettings().SearchArticles && this.GetSearchSettings().SearchEvents)
                        {
                            if (this.GetSearchSettings().SearchEventsLimitByDays.HasValue)
                                additionalQueryStringParams = Strings.GetString(10516) + this.GetSearchSettings().SearchEventsLimitByDays + Strings.GetString(10260);
                        }
                        else if (this.GetSearchSettings().SearchArticles)
                        {
                            additionalQueryStringParams = Strings.GetString(10536);
                        }
                        else if (this.GetSearchSettings().SearchEvents)
                        {
                            if (this.GetSearchSettings().SearchEventsLimitByDays.HasValue) { additionalQueryStringParams = Strings.GetString(10558) + this.GetSearchSettings().SearchEventsLimitByDays + Strings.GetString(10260); }
                            else additionalQueryStringParams = Strings.GetString(10596);
                        }

                        htmlForAutoComplete.Append(Strings.GetString(10614));

                        // Text boxes are found by category name, and categories without a matching
                        // control are skipped.
                        foreach (var category in this.categoryItems)
                        {
                            var SearchableInputCombo = this.phCustomFields.FindControl(category.GetCategoryName()) as TextBox;
                            // The segment carries the control path, the theme portal (left out
                            // when it equals one fixed value), the theme name and the style file
                            // name without extension ("blue.css" gives "blue"). It also carries
                            // the type, module, tab and portal ids, a category option, an authors
                            // option, the results module and tab, and the extra parameters.
                            // AutoAddChildCategories takes priority over ShowAllCategories.
                            if (SearchableInputCombo != null)
                                htmlForAutoComplete.Append(Strings.GetString(10006) + SearchableInputCombo.ClientID + Strings.GetString(10734) + this.ControlPath + Strings.GetString(10772)
                                    + (this.resourceManager.ThemePortal == Strings.GetString(11324) ? "" : this.resourceManager.ThemePortal + Strings.GetString(14))
                                    + this.resourceManager.ThemeName + Strings.GetString(8048) + System.IO.Path.GetFileNameWithoutExtension(this.GetSearchSettings().DisplayStyle)
                                    + Strings.GetString(11344) + globalType
                                    + Strings.GetString(11420) + this.ModuleId
                                    + Strings.GetString(11454) + base.TabId
                                    + Strings.GetString(11492) + this.PortalId
                                    + Strings.GetString(11538) + (this.GetSearchSettings().AutoAddChildCategories ? Strings.GetString(11584) : this.GetSearchSettings().ShowAllCategories ? "" : Strings.GetString(11558))
                                    + Strings.GetString(11610) + (this.GetSearchSettings().DisplayAllAuthors ? "" : Strings.GetString(11626))
                                    + Strings.GetString(11648) + this.resultsModuleId
                                    + Strings.GetString(11704) + this.resultsTabId
                                    + Strings.GetString(11764) + (String.IsNullOrEmpty(additionalQueryStringParams) ? "" : additionalQueryStringParams)
                                    + Strings.GetString(11782));
                        }

                        htmlForAutoComplete.Append(Strings.GetString(12116));

                        // The autocomplete div is added on every request, whatever the postback
                        // state.
                        autoCompleteDiv.InnerHtml = htmlForAutoComplete.ToString();
                        phincludeAutoComplete.Controls.Add(autoCompleteDiv);
                    }
                    #endregion

                    #region GenerateScriptForDatePicker
                    // The date-picker and filter scripts are included only when filter items or
                    // date ranges exist.
                    if (this.filterItems.Any() || this.dateRanges.Any())
                    {
                        if (this.filterItems.Any()) this.resourceManager.RegisterScript(Strings.GetString(12144));

                        if (this.dateRanges.Any())
                        {
                            // The current thread's culture name drives both the picker resources
                            // and the locale option of each picker.
                            string cultureName = Thread.CurrentThread.CurrentCulture.Name;
                            this.resourceManager.LoadBootstrapDateTimePicker(cultureName, false);

                            // The picker script is written inline only on the first request. An
                            // asynchronous postback registers a startup script instead, and a full
                            // postback sets neither.
                            if (!this.IsPostBack)
                            {
                                var sbDatePickerCC = new StringBuilder();
                                // Inside this branch dateRanges already has items, so the opening
                                // and closing parts are always appended.
                                if (this.dateRanges != null && this.dateRanges.Count > 0)
                                    sbDatePickerCC.Append(Strings.GetString(12300));

                                foreach (var range in this.dateRanges)
                                {
                                    // A minimum date is copied into the matching "_from" text box
                                    // using DateTime.ToString() in the current culture. Missing
                                    // text boxes are skipped.
                                    if (range.GetMinDate().HasValue)
                                    {
                                        var tbCrl = this.phCustomFields.FindControl(range.GetName() + "_from") as TextBox;
                                        if (tbCrl != null)
                                            tbCrl.Text = range.GetMinDate().Value.ToString();
                                    }

                                    // A maximum date is copied into the matching "_to" text box in
                                    // the same way.
                                    if (range.GetMaxDate().HasValue)
                                    {
                                        var tbCrlto = this.phCustomFields.FindControl(range.GetName() + "_to") as TextBox;
                                        if (tbCrlto != null)
                                            tbCrlto.Text = range.GetMaxDate().Value.ToString();
                                    }

                                    string fieldName = range.GetName();
                                    // The short date pattern is uppercased for the picker. Under
                                    // en-US, "M/d/yyyy" becomes "M/D/YYYY".
                                    string datePattern = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper();
                                    string dateSuffix = Strings.GetString(12726) + datePattern + Strings.GetString(12736);
                                    // The invariant culture has an empty Name, and in that case
                                    // the locale option is left out.
                                    string localeOption = String.IsNullOrEmpty(cultureName) ? "" : Strings.GetString(12480) + cultureName + Strings.GetString(12502);
                                    // A format option is emitted only when the range does not show
                                    // time.
                                    string formatOption = range.ShowTime ? "" : Strings.GetString(12650) + datePattern + Strings.GetString(10260);

                                    // Each option is emitted only when its gating date exists. The
                                    // from picker starts at PublishFrom, its upper bound is
                                    // MaxDate or else PublishTo, and its lower bound is MinDate.
                                    // Example: with PublishFrom 1 Jan, PublishTo 31 Dec and
                                    // MinDate 1 Mar, it starts 1 Jan with bounds 1 Mar to 31 Dec.
                                    string fromPickerDate = !range.GetPublishFrom().HasValue ? String.Empty : Strings.GetString(12686) + range.GetPublishFrom().Value.ToShortDateString() + dateSuffix;
                                    string fromPickerUpper = !range.GetPublishTo().HasValue ? String.Empty : Strings.GetString(12752) + (range.GetMaxDate() ?? range.GetPublishTo()).Value.ToShortDateString() + dateSuffix;
                                    string fromPickerLower = !range.GetMinDate().HasValue ? String.Empty : Strings.GetString(12792) + range.GetMinDate().Value.ToShortDateString() + dateSuffix;
                                    // The to picker starts at MinDate or else PublishFrom, with
                                    // upper bound PublishTo and lower bound MaxDate. In the same
                                    // example it starts 1 Mar, has a maximum of 31 Dec and has no
                                    // minimum.
                                    string toPickerDate = !range.GetPublishFrom().HasValue ? String.Empty : Strings.GetString(12686) + (range.GetMinDate() ?? range.GetPublishFrom()).Value.ToShortDateString() + dateSuffix;
                                    string toPickerUpper = !range.GetPublishTo().HasValue ? String.Empty : Strings.GetString(12752) + range.GetPublishTo().Value.ToShortDateString() + dateSuffix;
                                    string toPickerLower = !range.GetMaxDate().HasValue ? String.Empty : Strings.GetString(12792) + range.GetMaxDate().Value.ToShortDateString() + dateSuffix;

                                    // The range's field name appears in several places, addressing
                                    // the from picker, the to picker and the code that links them.
                                    // Empty options still leave their separators in place.
                                    sbDatePickerCC.Append(Strings.GetString(12396) + fieldName + Strings.GetString(12422) + localeOption + Strings.GetString(12510) + formatOption
                                        + Strings.GetString(12674) + fromPickerDate + Strings.GetString(12744) + fromPickerUpper + Strings.GetString(12744) + fromPickerLower
                                        + Strings.GetString(12840) + fieldName + Strings.GetString(12878) + localeOption + Strings.GetString(12510) + formatOption
                                        + Strings.GetString(12744) + toPickerDate + Strings.GetString(12744) + toPickerUpper + Strings.GetString(12744) + toPickerLower
                                        + Strings.GetString(12932) + fieldName + Strings.GetString(12966) + fieldName + Strings.GetString(13112) + fieldName + Strings.GetString(13240) + fieldName + Strings.GetString(13382));
                                }

                                if (this.dateRanges != null && this.dateRanges.Count > 0)
                                    sbDatePickerCC.Append(Strings.GetString(13508));

                                // The combined picker block is wrapped in a fixed prefix and
                                // suffix and written to the literal.
                                this.litIncludeDatePickerJavaScript.Text = Strings.GetString(13520) + sbDatePickerCC.ToString() + Strings.GetString(13630);
                            }
                            else if (ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
                            {
                                // The key joins the ModuleId with a suffix, so two search modules
                                // on one page register separate scripts.
                                ScriptManager.RegisterStartupScript(this.upSearch, this.upSearch.GetType(), this.ModuleId.ToString() + Strings.GetString(13862), Strings.GetString(13904), true);
                            }
                        }
                    }
                    #endregion

                    // This block builds the custom scripts for filters, date ranges, pending
                    // dependencies and field resets.
                    if (this.filterItems.Any() || this.dateRanges.Any() || this.isDependencyPending || this.isFieldReset)
                    {
                        // The full scripts are built only on the first request. On an asynchronous
                        // postback with filter items, only a short module-scoped startup script is
                        // registered.
                        if (!this.IsPostBack)
                        {
                            var htmlForCustomScript = new StringBuilder();

                            // The dependency script refers to the module id and to the client ids
                            // of the two hidden fields that track parent selections and the last
                            // changed control.
                            if (this.isDependencyPending)
                            {
                                htmlForCustomScript.Append(Strings.GetString(13970) + this.ModuleId
                                    + Strings.GetString(14040) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(14174) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(14562) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(15578) + this.hfLastSelectedIndexChanged.ClientID
                                    + Strings.GetString(15792) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(15966) + this.hfLastSelectedIndexChanged.ClientID
                                    + Strings.GetString(16160) + this.ModuleId
                                    + Strings.GetString(16306));
                            }

                            // The reset script uses the same hidden fields. If both flags are set,
                            // both scripts are appended.
                            if (this.isFieldReset)
                            {
                                htmlForCustomScript.Append(Strings.GetString(16360) + this.ModuleId
                                    + Strings.GetString(14040) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(16430) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(17528) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(18562) + this.hfLastSelectedIndexChanged.ClientID
                                    + Strings.GetString(18774) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(18954) + this.hfLastSelectedIndexChanged.ClientID
                                    + Strings.GetString(19146) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(19374) + this.hfParenSelectedValue.ClientID
                                    + Strings.GetString(20380) + this.hfLastSelectedIndexChanged.ClientID
                                    + Strings.GetString(20500) + this.ModuleId
                                    + Strings.GetString(16306));
                            }

                            // Each filter item that has a text box adds one slider init segment to
                            // the custom script.
                            if (this.filterItems.Any())
                            {
                                htmlForCustomScript.Append(Strings.GetString(20700));
                                foreach (var item in this.filterItems)
                                {
                                    // The text box id comes from GetTextBoxId, and items whose
                                    // control is not found add nothing.
                                    var textBox = (TextBox)this.phCustomFields.FindControl(item.GetTextBoxId());
                                    if (textBox != null)
                                    {
                                        // The offset and maximum are formatted with the invariant
                                        // culture, so the decimal separator stays "." under any
                                        // page culture.
                                        htmlForCustomScript.Append(Strings.GetString(20796) + textBox.ClientID + Strings.GetString(20808) + item.GetOffset().ToString(CultureInfo.InvariantCulture) + Strings.GetString(20886) + item.GetMaxAmount().ToString(CultureInfo.InvariantCulture) + Strings.GetString(146));

                                        // Text holding the separator is split into two integers.
                                        // For example, 10, the separator and 50 gives a segment
                                        // with 10 and 50. With fewer than two parts or a failed
                                        // parse, no value segment is added.
                                        if (textBox.Text.Contains(Strings.GetString(1094)))
                                        {
                                            var values = textBox.Text.Split(Strings.GetString(1094).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                            int valueFrom = 0;
                                            int valueTo = 0;
                                            if (values.Length > 1 && int.TryParse(values[0], out valueFrom) && int.TryParse(values[1], out valueTo))
                                                htmlForCustomScript.Append(Strings.GetString(20928) + valueFrom.ToString(CultureInfo.InvariantCulture) + Strings.GetString(20944) + valueTo.ToString(CultureInfo.InvariantCulture) + Strings.GetString(20984));
                                        }
                                        else
                                        {
                                            // When the text has no separator, the same two slots
                                            // are filled with the item's minimum amount and its
                                            // step.
                                            htmlForCustomScript.Append(Strings.GetString(20928) + item.GetMinAmount().ToString(CultureInfo.InvariantCulture) + Strings.GetString(20944) + item.GetStep().ToString(CultureInfo.InvariantCulture) + Strings.GetString(146));
                                        }

                                        // Decimal and money ranges use the same default label;
                                        // money also adds the currency symbol of the item's
                                        // culture code, placed
                                        // before or after the number depending on
                                        // CultureStartsWithLetter.
                                        if (item.GetControlType() == CFControlType.DecimalRange)
                                        {
                                            htmlForCustomScript.Append(Strings.GetString(20992) + (String.IsNullOrEmpty(item.GetDescription()) ? Strings.GetString(21040) : item.GetDescription()) + Strings.GetString(146));
                                        }
                                        else if (item.GetControlType() == CFControlType.MoneyRange)
                                        {
                                            htmlForCustomScript.Append(Strings.GetString(20992) + (String.IsNullOrEmpty(item.GetDescription()) ? Strings.GetString(21040) : item.GetDescription()) + Strings.GetString(146));
                                            // CultureStartsWithLetter selects which of two
                                            // wrappers surrounds the currency symbol.
                                            // CreateSpecificCulture throws
                                            // CultureNotFoundException for an unknown name, and
                                            // this method does not catch it.
                                            if (this.CultureStartsWithLetter(item.GetCultureCode()))
                                                htmlForCustomScript.Append(Strings.GetString(21052) + CultureInfo.CreateSpecificCulture(item.GetCultureCode()).NumberFormat.CurrencySymbol + Strings.GetString(21074));
                                            else
                                                htmlForCustomScript.Append(Strings.GetString(21082) + CultureInfo.CreateSpecificCulture(item.GetCultureCode()).NumberFormat.CurrencySymbol + Strings.GetString(21074));
                                        }
                                        else
                                        {
                                            // Other control types fall back to a different default
                                            // label when the description is empty.
                                            htmlForCustomScript.Append(Strings.GetString(20992) + (String.IsNullOrEmpty(item.GetDescription()) ? Strings.GetString(21106) : item.GetDescription()) + Strings.GetString(146));
                                        }

                                        htmlForCustomScript.Append(Strings.GetString(21112));
                                    }
                                }
                                htmlForCustomScript.Append(Strings.GetString(21230));
                            }

                            // The custom script becomes part of the shared block, after any
                            // watermark segments.
                            sb.Append(htmlForCustomScript.ToString());

                            // A second, module-scoped slider block is built from the same items.
                            // Unlike the first, it has no value segment, and types other than
                            // decimal or money get a fixed segment instead of a label.
                            if (this.filterItems.Any())
                            {
                                var sbSliders = new StringBuilder();
                                // The ModuleId is embedded in the block's opening, which keeps it
                                // separate from other modules' sliders.
                                sbSliders.Append(Strings.GetString(21240) + this.ModuleId + Strings.GetString(21308));
                                foreach (var item in this.filterItems)
                                {
                                    var textBox = (TextBox)this.phCustomFields.FindControl(item.GetTextBoxId());
                                    if (textBox != null)
                                    {
                                        sbSliders.Append(Strings.GetString(20796) + textBox.ClientID + Strings.GetString(20808) + item.GetOffset().ToString(CultureInfo.InvariantCulture) + Strings.GetString(20886) + item.GetMaxAmount().ToString(CultureInfo.InvariantCulture) + Strings.GetString(146));

                                        if (item.GetControlType() == CFControlType.DecimalRange)
                                        {
                                            sbSliders.Append(Strings.GetString(20992) + (String.IsNullOrEmpty(item.GetDescription()) ? Strings.GetString(21040) : item.GetDescription()) + Strings.GetString(146));
                                        }
                                        else if (item.GetControlType() == CFControlType.MoneyRange)
                                        {
                                            sbSliders.Append(Strings.GetString(20992) + (String.IsNullOrEmpty(item.GetDescription()) ? Strings.GetString(21040) : item.GetDescription()) + Strings.GetString(146));
                                            if (this.CultureStartsWithLetter(item.GetCultureCode()))
                                                sbSliders.Append(Strings.GetString(21052) + CultureInfo.CreateSpecificCulture(item.GetCultureCode()).NumberFormat.CurrencySymbol + Strings.GetString(21074));
                                            else
                                                sbSliders.Append(Strings.GetString(21082) + CultureInfo.CreateSpecificCulture(item.GetCultureCode()).NumberFormat.CurrencySymbol + Strings.GetString(21074));
                                        }
                                        else
                                        {
                                            sbSliders.Append(Strings.GetString(21384));
                                        }

                                        sbSliders.Append(Strings.GetString(21112));
                                    }
                                }
                                sbSliders.Append(Strings.GetString(21436));
                                sb.Append(sbSliders.ToString());
                            }
                        }
                        else if (this.filterItems.Any() && ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
                        {
                            // The DNN script manager is registered before the startup script is
                            // added. The script's key and body both include the ModuleId.
                            DotNetNuke.Framework.AJAX.RegisterScriptManager();
                            ScriptManager.RegisterStartupScript(this.upSearch, this.upSearch.GetType(), this.ModuleId.ToString() + Strings.GetString(21488), Strings.GetString(21508) + this.ModuleId + Strings.GetString(21554), true);
                        }
                    }

                    // The shared block is closed and placed in the div on every request, even if
                    // only the opening parts were added.
                    sb.Append(Strings.GetString(21564));
                    htmlDiv.InnerHtml = sb.ToString();
                    this.phincludeParentDDLJavaScript.Controls.Add(htmlDiv);

                    #region SettingParamsForAjax
                    // On the first request only, hfParenSelectedValue collects parent selections
                    // as entries of client id, separator, value and terminator. New entries are
                    // appended after any existing value.
                    if (!this.IsPostBack && this.controlIndex != 0 && this.elementGroups.Any())
                    {
                        foreach (var group in this.elementGroups)
                        {
                            // The control type tells a drop-down group from a checkbox list group;
                            // the control id is the control index, a separator, the group id and a
                            // suffix for the kind.
                            if (group.GetControlType() == CFControlType.DropDownList)
                            {
                                // The control id is the control index, a separator, the group id
                                // and the drop-down suffix. For index 2 and group 15 it begins
                                // with "2", then the separator, then "15".
                                var ddl = this.phCustomFields.FindControl(this.controlIndex + Strings.GetString(14) + group.GetId() + Strings.GetString(20)) as DropDownList;
                                if (ddl != null)
                                {
                                    this.hfParenSelectedValue.Value = this.hfParenSelectedValue.Value + ddl.ClientID + Strings.GetString(1094) + group.GetValue() + Strings.GetString(1088);
                                }
                            }
                            else if (group.GetControlType() == CFControlType.CheckBoxList)
                            {
                                var checkBoxList = this.phCustomFields.FindControl(this.controlIndex + Strings.GetString(14) + group.GetId() + Strings.GetString(50)) as CheckBoxList;
                                if (checkBoxList != null)
                                {
                                    // The values are split only to check that at least one
                                    // non-empty value exists. The stored entry keeps the full
                                    // GetValues string.
                                    var choosedValues = group.GetValues().Split(Strings.GetString(146).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    if (choosedValues.Length > 0)
                                    {
                                        this.hfParenSelectedValue.Value = this.hfParenSelectedValue.Value + checkBoxList.ClientID + Strings.GetString(1094) + group.GetValues() + Strings.GetString(1088);
                                    }
                                }
                            }
                        }
                    }

                    // Unlike the parent list, the trigger list is appended on every request with a
                    // control index set. An entry posted back for the same child and parent is
                    // dropped first, so each pair keeps only its latest entry.
                    if (this.controlIndex != 0 && this.customFieldItems.Any())
                    {
                        foreach (var item in this.customFieldItems)
                        {
                            // entryStart identifies one entry by control index, child field id and
                            // item id, ending with the separator that comes before the value.
                            string entryStart = this.controlIndex + Strings.GetString(14) + item.GetChildFieldId() + Strings.GetString(21582) + item.GetId() + Strings.GetString(1094);
                            // The lookbehind matches only at the start of the value or right after
                            // a terminator, so the pattern cannot match text inside another entry.
                            // The lazy .*? stops at the first terminator. For example, an old
                            // entry of entryStart, "old" and the terminator is removed before
                            // entryStart, "new" and the terminator is appended.
                            this.hfCFLastTriggerdByList.Value = Regex.Replace(this.hfCFLastTriggerdByList.Value, "(?<=^|" + Regex.Escape(Strings.GetString(1088)) + ")" + Regex.Escape(entryStart) + ".*?" + Regex.Escape(Strings.GetString(1088)), "");
                            // Only drop-down and checkbox-list items append a new entry. For other
                            // types the old entry is removed and nothing replaces it.
                            if (item.GetControlType() == CFControlType.DropDownList)
                            {
                                this.hfCFLastTriggerdByList.Value = this.hfCFLastTriggerdByList.Value + entryStart + item.GetValue() + Strings.GetString(1088);
                            }
                            else if (item.GetControlType() == CFControlType.CheckBoxList)
                            {
                                this.hfCFLastTriggerdByList.Value = this.hfCFLastTriggerdByList.Value + entryStart + item.GetValues() + Strings.GetString(1088);
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region AutocompleteMode
                else if (this.GetSearchSettings().SearchType == SearchType.Simple)
                {
                    // The autocomplete script is built only when enabled, using settings read for
                    // the results module.
                    if (this.GetSearchSettings().AutoComplete)
                    {
                        // Portal settings are loaded for this portal, and module settings are
                        // loaded for resultsModuleId rather than this module.
                        var settingsController = new SettingsController();
                        var currentPortalSettings = settingsController.GetPortalSettings(this.PortalId);
                        var currentModuleSettings = settingsController.GetModuleSettings(currentPortalSettings, this.resultsModuleId);
                        // Exits when either settings object is null, as the module settings are
                        // read below.
                        if (currentPortalSettings == null || currentModuleSettings == null) return;
                        // The default type is kept when SearchWay is null or matches none of the
                        // three compared values.
                        string globalType = Strings.GetString(21594);
                        string searchWay = this.GetSearchSettings().SearchWay;
                        if (searchWay != null)
                        {
                            if (searchWay == Strings.GetString(21600))
                                globalType = Strings.GetString(10380);
                            else if (searchWay == Strings.GetString(3026))
                                globalType = Strings.GetString(21652);
                            else if (searchWay == Strings.GetString(21634))
                                globalType = Strings.GetString(21594);
                        }

                        this.resourceManager.RegisterJqueryScript(Strings.GetString(8598), Strings.GetString(8620));
                        this.resourceManager.RegisterScript(Strings.GetString(10388));

                        var html = new StringBuilder();
                        var htmlDiv = new HtmlGenericControl("div");
                        htmlDiv.Attributes.Add("ednpopulate", "1");

                        // Autocomplete links point to the results module and tab by default.
                        int modId = this.resultsModuleId;
                        int tabIdFromSettings = this.resultsTabId;

                        // When AutocompleteLinkFromNewsDetails is on and the results module names
                        // a target module, that module and its tab are used instead. A
                        // WhereToOpenModuleId of 0 keeps the defaults.
                        if (this.GetSearchSettings().AutocompleteLinkFromNewsDetails && currentModuleSettings.WhereToOpenModuleId != 0)
                        {
                            modId = currentModuleSettings.WhereToOpenModuleId;
                            tabIdFromSettings = currentModuleSettings.WhereToOpenTabId;
                        }

                        // Additional Query string params
                        string additionalQueryStringParams = null;
                        // The scope rule for the extra parameters is the same as in the Advanced
                        // branch's category autocomplete.
                        if (this.GetSearchSettings().SearchArticles && this.GetSearchSettings().SearchEvents)
                        {
                            if (this.GetSearchSettings().SearchEventsLimitByDays.HasValue)
                            {
                                additionalQueryStringParams = Strings.GetString(10516) + this.GetSearchSettings().SearchEventsLimitByDays + Strings.GetString(10260);
                            }
                        }
                        else if (this.GetSearchSettings().SearchArticles)
                        {
                            additionalQueryStringParams = Strings.GetString(10536);
                        }
                        else if (this.GetSearchSettings().SearchEvents)
                        {
                            if (this.GetSearchSettings().SearchEventsLimitByDays.HasValue) { additionalQueryStringParams = Strings.GetString(10558) + this.GetSearchSettings().SearchEventsLimitByDays + Strings.GetString(10260); }
                            else additionalQueryStringParams = Strings.GetString(10596);
                        }

                        // The segment has the same layout as the category autocomplete, but it
                        // targets tbSearchText, uses the chosen module and tab, and ends with a
                        // different closing part.
                        html.Append(Strings.GetString(21658) + this.tbSearchText.ClientID + Strings.GetString(10734) + this.ControlPath + Strings.GetString(10772)
                            + (this.resourceManager.ThemePortal == Strings.GetString(11324) ? "" : this.resourceManager.ThemePortal + Strings.GetString(14))
                            + this.resourceManager.ThemeName + Strings.GetString(8048) + Path.GetFileNameWithoutExtension(this.GetSearchSettings().DisplayStyle)
                            + Strings.GetString(11344) + globalType
                            + Strings.GetString(11420) + this.ModuleId
                            + Strings.GetString(11454) + base.TabId
                            + Strings.GetString(11492) + this.PortalId
                            + Strings.GetString(11538) + (this.GetSearchSettings().AutoAddChildCategories ? Strings.GetString(11584) : this.GetSearchSettings().ShowAllCategories ? "" : Strings.GetString(11558))
                            + Strings.GetString(11610) + (this.GetSearchSettings().DisplayAllAuthors ? "" : Strings.GetString(11626))
                            + Strings.GetString(11648) + modId
                            + Strings.GetString(11704) + tabIdFromSettings
                            + Strings.GetString(11764) + (String.IsNullOrEmpty(additionalQueryStringParams) ? "" : additionalQueryStringParams)
                            + Strings.GetString(21794));
                        // This div goes into the same phincludeAutoComplete placeholder that the
                        // Advanced branch uses.
                        htmlDiv.InnerHtml = html.ToString();
                        phincludeAutoComplete.Controls.Add(htmlDiv);
                    }

                    // The search box is refilled whether or not autocomplete is on, but only when
                    // both query parameters are present.
                    if (this.GetSearchSettings().SearchType == SearchType.Simple
                            && this.Request.QueryString[Strings.GetString(2896)] != null
                            && this.Request.QueryString[Strings.GetString(8270)] != null)
                    {
                        int moduleIdInUrl = 0;
                        // Plain int.TryParse is used here. A non-numeric module id, or one that
                        // belongs to another module, leaves the box unchanged.
                        if (int.TryParse(this.Request.QueryString[Strings.GetString(8270)], out moduleIdInUrl) && this.ModuleId == moduleIdInUrl)
                        {
                            // The text is only URL-decoded, not lowercased or trimmed as in Filter
                            // mode, so the box shows what was searched.
                            this.tbSearchText.Text = System.Web.HttpUtility.UrlDecode(this.Request.QueryString[Strings.GetString(2896)]);
                        }
                    }
                }
                #endregion
            }
        }
    }
}
