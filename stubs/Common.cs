// Stand-in for the DotNetNuke host (see README): page addresses, the data cache,
// localization, locales and the friendly-URL provider.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Hosting;
using System.Xml;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;

namespace DotNetNuke.Common
{
    public static class Globals
    {
        /// <summary>
        /// The tab's page address: "Default.aspx?tabid=N", then "ctl=" with a control key, then
        /// each non-empty parameter after an "&amp;".
        /// </summary>
        public static string NavigateURL(int tabId, string controlKey, params string[] additionalParameters)
        {
            string url = VirtualPathUtility.ToAbsolute("~/Default.aspx") + "?tabid=" + tabId;
            if (!string.IsNullOrEmpty(controlKey))
            {
                url += "&ctl=" + controlKey;
            }
            foreach (string parameter in additionalParameters)
            {
                if (!string.IsNullOrEmpty(parameter))
                {
                    url += "&" + parameter;
                }
            }
            return url;
        }
    }
}

namespace DotNetNuke.Common.Utilities
{
    /// <summary>Values kept in the ASP.NET cache.</summary>
    public static class DataCache
    {
        public static object GetCache(string cacheKey)
        {
            return HttpRuntime.Cache[cacheKey];
        }

        public static void SetCache(string cacheKey, object value)
        {
            HttpRuntime.Cache.Insert(cacheKey, value);
        }
    }
}

namespace DotNetNuke.Services.Localization
{
    public class Locale
    {
        public string Code { get; set; }
    }

    public class LocaleController
    {
        /// <summary>The portal's locales by culture code.</summary>
        public Dictionary<string, Locale> GetLocales(int portalId)
        {
            Dictionary<string, Locale> locales = new Dictionary<string, Locale>();
            foreach (string code in new PortalSettings(portalId).Locales)
            {
                locales[code] = new Locale { Code = code };
            }
            return locales;
        }
    }

    public static class Localization
    {
        /// <summary>
        /// Reads a key from the resource file (its path without ".resx"). A key without a dot
        /// is looked up as "key.Text". A missing key or file gives null.
        /// </summary>
        public static string GetString(string key, string resourceFileRoot)
        {
            Dictionary<string, string> resources = Load(resourceFileRoot + ".resx");
            string value;
            return resources.TryGetValue(key.Contains(".") ? key : key + ".Text", out value) ? value : null;
        }

        /// <summary>The file's keys, parsed once for each version of the file.</summary>
        private static Dictionary<string, string> Load(string virtualPath)
        {
            string path = HostingEnvironment.MapPath(virtualPath);
            string cacheKey = "Localization:" + path + ":" + System.IO.File.GetLastWriteTimeUtc(path).Ticks;
            Dictionary<string, string> resources = HttpRuntime.Cache[cacheKey] as Dictionary<string, string>;
            if (resources == null)
            {
                resources = new Dictionary<string, string>();
                if (System.IO.File.Exists(path))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(path);
                    foreach (XmlElement data in document.SelectNodes("/root/data"))
                    {
                        XmlNode value = data.SelectSingleNode("value");
                        resources[data.GetAttribute("name")] = value == null ? "" : value.InnerText;
                    }
                }
                HttpRuntime.Cache.Insert(cacheKey, resources);
            }
            return resources;
        }
    }
}

namespace DotNetNuke.Services.Url.FriendlyUrl
{
    public abstract class FriendlyUrlProvider
    {
        private static readonly FriendlyUrlProvider instance = new TabNameUrlProvider();

        public static FriendlyUrlProvider Instance()
        {
            return instance;
        }

        public abstract string FriendlyUrl(TabInfo tab, string path);

        /// <summary>The friendly form "/TabName/path".</summary>
        private class TabNameUrlProvider : FriendlyUrlProvider
        {
            public override string FriendlyUrl(TabInfo tab, string path)
            {
                return VirtualPathUtility.ToAbsolute("~/") + HttpUtility.UrlPathEncode(tab.TabName) + "/" + path;
            }
        }
    }
}
