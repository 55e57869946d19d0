using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DotNetNuke.Common;

namespace EvriRen.Modules.LanraVexNews.LinkManager
{
    public static class UrlResolve
    {
        /// <summary>
        /// The address of a control of the module on a tab, with "mid=" when withModuleId, and
        /// the non-empty parameters.
        /// </summary>
        public static string GetUrl(int tabId, int moduleId, string controlKey, bool withModuleId, List<string> parameters)
        {
            List<string> all = new List<string>();
            if (withModuleId)
            {
                all.Add("mid=" + moduleId);
            }
            all.AddRange(parameters.Where(p => !string.IsNullOrEmpty(p)));
            return Globals.NavigateURL(tabId, controlKey, all.ToArray());
        }
    }
}

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public static class CommonView
    {
        /// <summary>The social query fragment of the request ("groupid=N", "userid=N").</summary>
        public static string GetSocialQueryString(HttpRequest request)
        {
            int userId, groupId;
            return GetSocialQueryString(request, out userId, out groupId);
        }

        /// <summary>
        /// Reads the social group ("groupid") and user ("userid") that DotNetNuke passes in the
        /// query string; each is a whole number above zero, else 0. Returns the fragment of
        /// those present, joined by "&amp;", or an empty string.
        /// </summary>
        public static string GetSocialQueryString(HttpRequest request, out int userId, out int groupId)
        {
            List<string> parts = new List<string>();
            if (int.TryParse(request.QueryString["groupid"], out groupId) && groupId > 0)
            {
                parts.Add("groupid=" + groupId);
            }
            else
            {
                groupId = 0;
            }
            if (int.TryParse(request.QueryString["userid"], out userId) && userId > 0)
            {
                parts.Add("userid=" + userId);
            }
            else
            {
                userId = 0;
            }
            return string.Join("&", parts);
        }
    }
}

namespace EvriRen.Modules.LanraVexNews.CommonHelper
{
    public static class DateTimeHelper
    {
        /// <summary>The text as a date in the current culture, or null.</summary>
        public static DateTime? GetValidatedValue(string text)
        {
            DateTime value;
            return DateTime.TryParse(text, out value) ? value : (DateTime?)null;
        }
    }
}

namespace EvriRen.Modules.LanraVexNews.Common
{
    /// <summary>The markup pieces, attributes and separators of the check box list filters.</summary>
    public static class AppSettingValues
    {
        public static string AttCFVisibility { get { return "style"; } }
        public static string AttCFVisibilityValue { get { return "display:none;"; } }
        public static string AttrCFColorInfo { get { return "cfinfo"; } }
        public static string AttributeValueForcBlFromAnotherSource { get { return "fromAnotherSource"; } }
        public static string AttrTKPrefix { get { return "tk_"; } }
        public static string CBListItemPrefix { get { return "<span class=\"SearchCFElementCaption\">"; } }
        public static string CBListItemSuffix { get { return "</span>"; } }
        public static string CBListSuffix { get { return "</span>"; } }
        public static string DivContainerPrefix { get { return "cfDiv_"; } }
        public static string DivContainer3rdPart { get { return "_"; } }
        public static string SplitCharStarMinus { get { return "*-"; } }
        public static string SplitCharStarStar { get { return "**"; } }
        public static string SplitCharWord { get { return ";"; } }
    }
}

namespace EvriRen.Modules.LanraVexNews.Search.Utilities
{
    /// <summary>The ids and validation kinds of the custom-field inputs.</summary>
    public static class SearchUtilities
    {
        public const string ValidationNumber = "Number";
        public const string ValidationDecimal = "Decimal";
        public const string ValidationCurrency = "Currency";

        public static string CheckBoxListDataItems { get { return "_"; } }
        public static string ChildCheckBoxListDataItems { get { return "_0"; } }
        public static string CustomFieldIdContainer { get { return "cvCF"; } }
        public static string ModuleIdLabel { get { return "_"; } }
        public static string SarchContainerSpanController { get { return "cfDiv_"; } }
        public static string SarchValidationSpanController { get { return "cfValDiv_"; } }
    }
}
