/*
 * Renders one letter of a letter-based search bar as an HTML span for a DotNetNuke news search
 * module, optionally highlighted when selected and followed by a superscript count.
 * BuildLetterLink chooses between an inert anchor and one whose onclick passes the letter and a
 * URL from BuildSearchUrl to a client-side display function. ScriptArgument encodes those
 * arguments.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using System.Web;
using DotNetNuke.Entities.Tabs;
using System.Web.UI.Adapters;
using DotNetNuke.Common;
using EvriRen.Modules.LanraVexNews.Library.Core;
using DotNetNuke.Services.Url.FriendlyUrl;
using DotNetNuke.Common.Utilities;
namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch
        : NewsBase, IActionable
    {
        #region Custom Methods

        private string BuildLetterLink(string letter, string value, int count, bool selected)
        {


            if (GetSearchSettings().SettingsJson.SearchByLetter.DisableLetterWithNoContent)
            {
                // A zero-count letter gets no click handler only when the disable setting is on;
                // otherwise it falls through to the clickable link below.
                if (count == 0)
                {

                    return "<span class=\"Normal\" " + (selected ? "style=\"background-color:yellow;\"" : "") + "><a title=\"" + HttpUtility.HtmlAttributeEncode(letter) + "\" style=\"cursor: context-menu;\"><span>" + HttpUtility.HtmlEncode(letter) + "</span>" + (GetSearchSettings().SettingsJson.SearchByLetter.ShowCountByLetter ? "<sup style=\"font-variant: small-caps\">(" + count + ")</sup>" : "") + "</a></span>&nbsp;";
                }
            }
  
            return "<span class=\"Normal\" " + (selected ? "style=\"background-color:yellow;\"" : "") + "><a onclick=\"display('" + ScriptArgument(letter) + "','" + ScriptArgument(BuildSearchUrl(value)) + "')\"><span>" + HttpUtility.HtmlEncode(letter) + "</span>" + (GetSearchSettings().SettingsJson.SearchByLetter.ShowCountByLetter ? "<sup style=\"font-variant: small-caps\">(" + count + ")</sup>" : "") + "</a></span>&nbsp;";

        }
        #endregion

        private static string ScriptArgument(string text)
        {
            // JavaScript encoding escapes quotes and backslashes inside the quoted literal;
            // attribute encoding then protects the double-quoted onclick attribute, which the
            // browser decodes before running the script.
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(text));
        }

        private string BuildSearchUrl(string value)
        {
            // The page value is URL-encoded so letters such as "&" cannot break the query.
            string query = "&Letter=" + displayResultsModuleId + (string.IsNullOrEmpty(socialQueryString) ? "" : "&" + socialQueryString) + "&mid=" + ModuleId + (string.IsNullOrEmpty(ExtraQuery) ? "" : ExtraQuery) + (string.IsNullOrEmpty(socialQueryString) ? "" : "&" + socialQueryString) + "&page=" + System.Web.HttpUtility.UrlEncode(value);
            if (_UseFriendlyUrls)
            {
                return DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider.Instance().FriendlyUrl(new DotNetNuke.Entities.Tabs.TabController().GetTab(resultsTabId, PortalId, false), "ctl/Search/mid/" + ModuleId + query);
            }
            // Splitting on "&" and dropping empty entries turns the query into "key=value"
            // parameters for NavigateURL.
            return DotNetNuke.Common.Globals.NavigateURL(resultsTabId, "", query.Split("&".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
        }


    }
}
