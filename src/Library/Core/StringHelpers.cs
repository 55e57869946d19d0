using System.Web;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public static class StringHelpers
    {
        /// <summary>The text escaped for use inside a JavaScript string literal.</summary>
        public static string EscapeJavaScriptString(string value)
        {
            return HttpUtility.JavaScriptStringEncode(value);
        }

        /// <summary>Parses a primary key: a whole number above zero.</summary>
        public static bool TryParseIntPrimaryKeySql(string value, out int result)
        {
            return int.TryParse(value, out result) && result > 0;
        }
    }

    public static class edsCacheManager
    {
        public static void SetCache(string key, object value)
        {
            DotNetNuke.Common.Utilities.DataCache.SetCache(key, value);
        }
    }
}
