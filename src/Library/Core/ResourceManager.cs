using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using DotNetNuke.Services.Localization;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// The module's templates, styles, style sheets and scripts. A template is a folder of
    /// TemplatesRoot; its styles are the files "style/&lt;name&gt;.css" in it.
    /// </summary>
    public class ResourceManager
    {
        public const string TemplatesRoot = "~/DesktopModules/LanraVexNews/Templates/";
        public const string ScriptsRoot = "~/DesktopModules/LanraVexNews/js/";

        private readonly Page page;
        private string styleName;
        private string loadedStyle;

        public ResourceManager()
        {
        }

        public ResourceManager(Page page)
        {
            this.page = page;
        }

        /// <summary>The template folder that the theme path names, or null.</summary>
        public string ThemeName { get; private set; }

        /// <summary>Where the template comes from: the module's own templates.</summary>
        public string ThemePortal
        {
            get { return "_default"; }
        }

        /// <summary>
        /// Takes the theme path "...&lt;template&gt;/style"; the template is the folder of
        /// TemplatesRoot that the path ends with (the longest such name).
        /// </summary>
        public void SetTheme(string theme)
        {
            ThemeName = Directory.GetDirectories(HostingEnvironment.MapPath(TemplatesRoot))
                .Select(Path.GetFileName)
                .Where(name => theme.EndsWith(name + "/style"))
                .OrderByDescending(name => name.Length)
                .FirstOrDefault();
        }

        public void SetStyleFromFilename(string fileName)
        {
            styleName = Path.GetFileNameWithoutExtension(fileName);
        }

        /// <summary>
        /// Registers the template's style sheet; throws when the template or style does not
        /// exist.
        /// </summary>
        public void LoadThemeAndStyle()
        {
            if (ThemeName == null)
            {
                throw new DirectoryNotFoundException("The search template was not found.");
            }
            string styleSheet = TemplatesRoot + ThemeName + "/style/" + styleName + ".css";
            if (!File.Exists(HostingEnvironment.MapPath(styleSheet)))
            {
                throw new FileNotFoundException("The search style was not found.", styleSheet);
            }
            RegisterStyleSheet(styleSheet);
            loadedStyle = styleName;
        }

        /// <summary>The CSS class of the loaded style, or an empty string.</summary>
        public string GenerateStyleClasses()
        {
            return loadedStyle ?? "";
        }

        /// <summary>Links a style sheet in the page's head, once.</summary>
        public void RegisterStyleSheet(string path)
        {
            string url = page.ResolveUrl(path);
            if (page.Items["StyleSheet:" + url] == null)
            {
                page.Items["StyleSheet:" + url] = true;
                page.Header.Controls.Add(new LiteralControl("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\" />"));
            }
        }

        /// <summary>Includes a script in the page, once.</summary>
        public void RegisterScript(string path)
        {
            ScriptManager.RegisterClientScriptInclude(page, typeof(ResourceManager), path, page.ResolveUrl(path));
        }

        /// <summary>Includes jQuery and a jQuery plugin, once each.</summary>
        public void RegisterJqueryScript(string jquery, string plugin)
        {
            RegisterScript(jquery);
            RegisterScript(plugin);
        }

        /// <summary>
        /// Includes the date-time picker and its culture's locale (none for English), minified
        /// or not, once each.
        /// </summary>
        public void LoadBootstrapDateTimePicker(string cultureName, bool minified)
        {
            string extension = minified ? ".min.js" : ".js";
            RegisterScript(ScriptsRoot + "moment" + extension);
            RegisterScript(ScriptsRoot + "bootstrap-datetimepicker" + extension);
            if (!cultureName.StartsWith("en"))
            {
                RegisterScript(ScriptsRoot + "locales/" + cultureName + extension);
            }
        }

        public string GetString(string key, string resourceFile)
        {
            return Localization.GetString(key, resourceFile);
        }
    }
}
