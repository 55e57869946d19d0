using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// The news settings of a portal and of a news module, from the tables PortalSettings and
    /// ModuleSettings. A portal or module without a row gets the defaults.
    /// </summary>
    public class SettingsController
    {
        public NewsPortalSettings GetPortalSettings(int portalId)
        {
            NewsPortalSettings settings = new NewsPortalSettings { PortalID = portalId };
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection, "SELECT DaylightSavingTime FROM PortalSettings WHERE PortalID = @portal", "@portal", portalId))
            {
                if (reader.Read())
                {
                    settings.DaylightSavingTime = reader.GetInt32(0) != 0;
                }
            }
            return settings;
        }

        public NewsModuleSettings GetModuleSettings(NewsPortalSettings portalSettings, int moduleId)
        {
            NewsModuleSettings settings = new NewsModuleSettings { ModuleID = moduleId, EditorRole = "" };
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection, "SELECT WhereToOpenModuleId, WhereToOpenTabId, EditorRole FROM ModuleSettings WHERE ModuleID = @module", "@module", moduleId))
            {
                if (reader.Read())
                {
                    settings.WhereToOpenModuleId = reader.GetInt32(0);
                    settings.WhereToOpenTabId = reader.GetInt32(1);
                    settings.EditorRole = reader.GetString(2);
                }
            }
            return settings;
        }

        public class NewsPortalSettings
        {
            public int PortalID { get; set; }
            public bool DaylightSavingTime { get; set; }
        }

        public class NewsModuleSettings
        {
            public int ModuleID { get; set; }

            /// <summary>The module and tab that open an article, 0 for none.</summary>
            public int WhereToOpenModuleId { get; set; }
            public int WhereToOpenTabId { get; set; }

            /// <summary>The role whose members also see articles not yet approved.</summary>
            public string EditorRole { get; set; }
        }
    }

    public class PermissionsController
    {
        /// <summary>
        /// Superusers, administrators and members of the module's editor role see articles not
        /// yet approved; everyone else sees approved articles only.
        /// </summary>
        public Permissions GetPermissions(DotNetNuke.Entities.Portals.PortalSettings portalSettings, DotNetNuke.Entities.Users.UserInfo userInfo, SettingsController.NewsModuleSettings moduleSettings)
        {
            return new Permissions
            {
                SeeUnapproved = userInfo.IsSuperUser
                    || userInfo.IsInRole(portalSettings.AdministratorRoleName)
                    || (moduleSettings.EditorRole.Length > 0 && userInfo.IsInRole(moduleSettings.EditorRole))
            };
        }

        public class Permissions
        {
            public bool SeeUnapproved { get; set; }
        }
    }
}
