using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Base of the news module's controls: localizing, friendly URLs, module checks and
    /// redirects.
    /// </summary>
    public class NewsBase : PortalModuleBase
    {
        /// <summary>The key's text in the control's local resources, or null.</summary>
        protected string _(string key)
        {
            return Localization.GetString(key, LocalResourceFile);
        }

        /// <summary>As <see cref="_(string)"/>; with keyWhenMissing, a missing text gives the key.</summary>
        protected string _(string key, bool keyWhenMissing)
        {
            string text = _(key);
            return text == null && keyWhenMissing ? key : text;
        }

        /// <summary>The host's UseFriendlyUrls setting.</summary>
        protected bool _UseFriendlyUrls
        {
            get { return Host.UseFriendlyUrls; }
        }

        /// <summary>Whether the module exists on that tab.</summary>
        protected bool _IsModuleValid(int moduleId, int tabId, string moduleName)
        {
            return new ModuleController().GetModule(moduleId, tabId, false) != null;
        }

        protected void Redirect(string url)
        {
            Response.Redirect(url, true);
        }
    }
}
