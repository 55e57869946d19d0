-- Stand-in for the DotNetNuke host (see README): the host tables that the stand-in reads.
CREATE TABLE HostSettings (
    SettingName TEXT PRIMARY KEY,
    SettingValue TEXT NOT NULL
);
CREATE TABLE Portals (
    PortalID INTEGER PRIMARY KEY,
    PortalName TEXT NOT NULL,
    AdministratorRoleName TEXT NOT NULL DEFAULT 'Administrators',
    DefaultLanguage TEXT NOT NULL DEFAULT 'en-US',
    Locales TEXT NOT NULL DEFAULT 'en-US'          -- culture codes separated by ';'
);
CREATE TABLE Tabs (
    TabID INTEGER PRIMARY KEY,
    PortalID INTEGER NOT NULL,
    TabName TEXT NOT NULL
);
CREATE TABLE Modules (
    ModuleID INTEGER PRIMARY KEY,
    TabID INTEGER NOT NULL,
    PortalID INTEGER NOT NULL,
    ModuleTitle TEXT NOT NULL DEFAULT '',
    ControlSrc TEXT NOT NULL,                      -- virtual path of the module's control
    EditRoles TEXT NOT NULL DEFAULT ''             -- roles separated by ';'
);
CREATE TABLE Users (
    UserID INTEGER PRIMARY KEY,
    PortalID INTEGER NOT NULL,
    Username TEXT NOT NULL UNIQUE,
    DisplayName TEXT NOT NULL,
    IsSuperUser INTEGER NOT NULL DEFAULT 0,
    Roles TEXT NOT NULL DEFAULT ''                 -- roles separated by ';'
);
