// Stand-in for the DotNetNuke host (see README): the AJAX helper and the page that, as
// DotNetNuke does, loads the modules of a tab into their containers.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;

namespace DotNetNuke.Framework
{
    public static class AJAX
    {
        /// <summary>Adds a ScriptManager to the current page's form when it has none.</summary>
        public static void RegisterScriptManager()
        {
            Page page = HttpContext.Current.Handler as Page;
            if (page != null && ScriptManager.GetCurrent(page) == null)
            {
                page.Form.Controls.AddAt(0, new ScriptManager());
            }
        }
    }

    /// <summary>
    /// The host page. It loads each module of the tab named by "tabid" (the first tab when
    /// none is given) into a container "ctr&lt;ModuleId&gt;" in the placeholder ContentPane,
    /// hands each module its configuration, the portal settings, the current user (the user
    /// named by the appSetting ExampleUser, anonymous when it names none) and whether that user
    /// may edit it, then shows each module's title and, to editors, its Edit actions.
    /// </summary>
    public class CDefault : Page
    {
        private readonly Dictionary<PortalModuleBase, Literal> modules = new Dictionary<PortalModuleBase, Literal>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            int tabId;
            if (!int.TryParse(Request.QueryString["tabid"], out tabId))
            {
                tabId = 1;
            }
            Control pane = FindControl("ContentPane");
            foreach (ModuleInfo module in new ModuleController().GetTabModules(tabId))
            {
                PortalSettings portalSettings = new PortalSettings(module.PortalID);
                UserInfo user = UserController.GetUserByName(module.PortalID, ConfigurationManager.AppSettings["ExampleUser"]);
                PortalModuleBase control = (PortalModuleBase)LoadControl(module.ControlSrc);
                control.ID = "module" + module.ModuleID;
                control.ModuleConfiguration = module;
                control.PortalSettings = portalSettings;
                control.UserInfo = user;
                control.IsEditable = user.IsSuperUser || user.IsInRole(portalSettings.AdministratorRoleName) || module.EditRoles.Any(user.IsInRole);
                Panel container = new Panel { ID = "ctr" + module.ModuleID, CssClass = "container" };
                control.ContainerControl = container;
                Literal title = new Literal();
                container.Controls.Add(title);
                container.Controls.Add(control);
                pane.Controls.Add(container);
                modules.Add(control, title);
            }
        }

        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);
            foreach (KeyValuePair<PortalModuleBase, Literal> pair in modules)
            {
                PortalModuleBase control = pair.Key;
                if (control.ModuleConfiguration.Visibility == VisibilityState.None)
                {
                    control.ContainerControl.Visible = false;
                    continue;
                }
                string header = "<h2 class=\"title\">" + HttpUtility.HtmlEncode(control.ModuleConfiguration.ModuleTitle) + "</h2>";
                IActionable actionable = control as IActionable;
                if (actionable != null && control.IsEditable)
                {
                    foreach (ModuleAction action in actionable.ModuleActions)
                    {
                        if (action.Visible && action.Secure == SecurityAccessLevel.Edit)
                        {
                            header += "<a class=\"action\" id=\"action" + action.ID + "\" href=\"" + HttpUtility.HtmlAttributeEncode(action.Url) + "\">" + HttpUtility.HtmlEncode(action.Title) + "</a>";
                        }
                    }
                }
                pair.Value.Text = header;
            }
        }
    }
}
