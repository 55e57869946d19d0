// Stand-in for the DotNetNuke host (see README): portals, tabs, modules, users and module
// actions, with the members that the search control and the example host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using DotNetNuke.Data;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using Mono.Data.Sqlite;

namespace DotNetNuke.Entities.Host
{
    public static class Host
    {
        /// <summary>The host setting UseFriendlyUrls ("Y" for on) of the table HostSettings.</summary>
        public static bool UseFriendlyUrls
        {
            get
            {
                using (SqliteConnection connection = HostData.Open())
                using (SqliteDataReader reader = HostData.Read(connection, "SELECT SettingValue FROM HostSettings WHERE SettingName = 'UseFriendlyUrls'"))
                {
                    return reader.Read() && reader.GetString(0) == "Y";
                }
            }
        }
    }
}

namespace DotNetNuke.Entities.Portals
{
    public class PortalSettings
    {
        public PortalSettings(int portalId)
        {
            using (SqliteConnection connection = HostData.Open())
            using (SqliteDataReader reader = HostData.Read(connection, "SELECT AdministratorRoleName, DefaultLanguage, Locales FROM Portals WHERE PortalID = @id", "@id", portalId))
            {
                if (!reader.Read())
                {
                    throw new ArgumentException("No portal " + portalId);
                }
                PortalId = portalId;
                AdministratorRoleName = reader.GetString(0);
                DefaultLanguage = reader.GetString(1);
                Locales = reader.GetString(2).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public int PortalId { get; private set; }
        public string AdministratorRoleName { get; private set; }
        public string DefaultLanguage { get; private set; }
        internal string[] Locales { get; private set; }
    }
}

namespace DotNetNuke.Entities.Users
{
    public class UserInfo
    {
        public UserInfo()
        {
            UserID = -1;
            Roles = new string[0];
        }

        public int UserID { get; set; }
        public string Username { get; set; }
        public string DisplayName { get; set; }
        public bool IsSuperUser { get; set; }
        public string[] Roles { get; set; }

        /// <summary>
        /// In this stub a super user is in a role only when that role is listed in Roles, whereas
        /// DotNetNuke's UserInfo.IsInRole treats a super user as in every role.
        /// </summary>
        public bool IsInRole(string role)
        {
            return Array.IndexOf(Roles, role) >= 0;
        }
    }

    public class UserController
    {
        /// <summary>The portal's users ordered by display name.</summary>
        public static List<UserInfo> GetUsers(int portalId)
        {
            return Load("PortalID = @portal ORDER BY DisplayName", "@portal", portalId);
        }

        /// <summary>The user with that name, or an anonymous user.</summary>
        public static UserInfo GetUserByName(int portalId, string username)
        {
            List<UserInfo> users = Load("PortalID = @portal AND Username = @name", "@portal", portalId, "@name", username);
            // When no user has that name, this stub returns a new UserInfo whose UserID is -1,
            // whereas DotNetNuke's GetUserByName returns null.
            return users.Count > 0 ? users[0] : new UserInfo();
        }

        private static List<UserInfo> Load(string where, params object[] parameters)
        {
            List<UserInfo> users = new List<UserInfo>();
            using (SqliteConnection connection = HostData.Open())
            using (SqliteDataReader reader = HostData.Read(connection, "SELECT UserID, Username, DisplayName, IsSuperUser, Roles FROM Users WHERE " + where, parameters))
            {
                while (reader.Read())
                {
                    users.Add(new UserInfo
                    {
                        UserID = reader.GetInt32(0),
                        Username = reader.GetString(1),
                        DisplayName = reader.GetString(2),
                        IsSuperUser = reader.GetInt32(3) != 0,
                        Roles = reader.GetString(4).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    });
                }
            }
            return users;
        }
    }
}

namespace DotNetNuke.Entities.Tabs
{
    public class TabInfo
    {
        public int TabID { get; set; }
        public int PortalID { get; set; }
        public string TabName { get; set; }
    }

    public class TabController
    {
        /// <summary>
        /// This stub ignores ignoreCache and queries the Tabs table on every call, whereas
        /// DotNetNuke serves cached tabs unless the flag is true.
        /// </summary>
        public TabInfo GetTab(int tabId, int portalId, bool ignoreCache)
        {
            using (SqliteConnection connection = HostData.Open())
            using (SqliteDataReader reader = HostData.Read(connection, "SELECT TabName FROM Tabs WHERE TabID = @tab AND PortalID = @portal", "@tab", tabId, "@portal", portalId))
            {
                return reader.Read() ? new TabInfo { TabID = tabId, PortalID = portalId, TabName = reader.GetString(0) } : null;
            }
        }
    }
}

namespace DotNetNuke.Security
{
    public enum SecurityAccessLevel
    {
        Edit
    }
}

namespace DotNetNuke.Entities.Modules.Actions
{
    public class ModuleAction
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public string Icon { get; set; }
        public string Url { get; set; }
        public bool UseActionEvent { get; set; }
        public DotNetNuke.Security.SecurityAccessLevel Secure { get; set; }
        public bool Visible { get; set; }
        public bool NewWindow { get; set; }
    }

    public class ModuleActionCollection : List<ModuleAction>
    {
        public ModuleAction Add(int id, string title, string cmdName, string cmdArg, string icon, string url, bool useActionEvent, DotNetNuke.Security.SecurityAccessLevel secure, bool visible, bool newWindow)
        {
            ModuleAction action = new ModuleAction
            {
                ID = id,
                Title = title,
                CommandName = cmdName,
                CommandArgument = cmdArg,
                Icon = icon,
                Url = url,
                UseActionEvent = useActionEvent,
                Secure = secure,
                Visible = visible,
                NewWindow = newWindow
            };
            Add(action);
            return action;
        }
    }
}

namespace DotNetNuke.Entities.Modules
{
    public interface IActionable
    {
        DotNetNuke.Entities.Modules.Actions.ModuleActionCollection ModuleActions { get; }
    }

    public enum VisibilityState
    {
        Maximized,
        None
    }

    public class ModuleInfo
    {
        public ModuleInfo()
        {
            Visibility = VisibilityState.Maximized;
        }

        public int ModuleID { get; set; }
        public int TabID { get; set; }
        public int PortalID { get; set; }
        public string ModuleTitle { get; set; }
        public string ControlSrc { get; set; }
        public string[] EditRoles { get; set; }
        public VisibilityState Visibility { get; set; }
    }

    public class ModuleController
    {
        /// <summary>The module on that tab, or null.</summary>
        public ModuleInfo GetModule(int moduleId, int tabId, bool ignoreCache)
        {
            List<ModuleInfo> modules = Load("ModuleID = @module AND TabID = @tab", "@module", moduleId, "@tab", tabId);
            return modules.Count > 0 ? modules[0] : null;
        }

        /// <summary>The modules on a tab in their order.</summary>
        public List<ModuleInfo> GetTabModules(int tabId)
        {
            return Load("TabID = @tab ORDER BY ModuleID", "@tab", tabId);
        }

        private static List<ModuleInfo> Load(string where, params object[] parameters)
        {
            List<ModuleInfo> modules = new List<ModuleInfo>();
            using (SqliteConnection connection = HostData.Open())
            using (SqliteDataReader reader = HostData.Read(connection, "SELECT ModuleID, TabID, PortalID, ModuleTitle, ControlSrc, EditRoles FROM Modules WHERE " + where, parameters))
            {
                while (reader.Read())
                {
                    modules.Add(new ModuleInfo
                    {
                        ModuleID = reader.GetInt32(0),
                        TabID = reader.GetInt32(1),
                        PortalID = reader.GetInt32(2),
                        ModuleTitle = reader.GetString(3),
                        ControlSrc = reader.GetString(4),
                        EditRoles = reader.GetString(5).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    });
                }
            }
            return modules;
        }
    }

    /// <summary>
    /// A module's user control. The host page hands it its module, the portal settings, the
    /// current user and whether the user may edit it, and puts it into its container.
    /// </summary>
    public class PortalModuleBase : UserControl
    {
        public ModuleInfo ModuleConfiguration { get; set; }
        public PortalSettings PortalSettings { get; set; }
        public UserInfo UserInfo { get; set; }
        public bool IsEditable { get; set; }
        public Control ContainerControl { get; set; }

        public int ModuleId
        {
            get { return ModuleConfiguration.ModuleID; }
        }

        public int TabId
        {
            get { return ModuleConfiguration.TabID; }
        }

        public int PortalId
        {
            get { return ModuleConfiguration.PortalID; }
        }

        public int UserId
        {
            get { return UserInfo.UserID; }
        }

        public string ControlPath
        {
            get { return TemplateSourceDirectory + "/"; }
        }

        /// <summary>The control's resource file in App_LocalResources, without ".resx".</summary>
        public string LocalResourceFile
        {
            get { return ControlPath + "App_LocalResources/" + Path.GetFileName(AppRelativeVirtualPath); }
        }

        /// <summary>Action ids count up over every module of the request.</summary>
        public int GetNextActionID()
        {
            int id = (Context.Items["NextActionID"] as int? ?? 0) + 1;
            Context.Items["NextActionID"] = id;
            return id;
        }
    }
}
