-- The news module's tables that the search control reads (SQLite).
CREATE TABLE SearchSettings (
    ModuleID INTEGER PRIMARY KEY,
    PortalID INTEGER NOT NULL,
    SearchType INTEGER NOT NULL DEFAULT 0,          -- 0 text box, 1 letter bar, 2 custom fields
    Visibility INTEGER NOT NULL DEFAULT 0,          -- 0 always, 1 details only, 2 hide on details
    DisplayResults TEXT NOT NULL DEFAULT '',        -- the results tab and module
    SearchWay TEXT NOT NULL DEFAULT 'Contains',     -- StartsWith, EndsWith or Contains
    SearchTemplate TEXT NOT NULL DEFAULT 'Default', -- a folder of the module's Templates
    DisplayStyle TEXT NOT NULL DEFAULT 'Default.css',
    SearchButtonPosition TEXT NOT NULL DEFAULT '',
    Imported INTEGER NOT NULL DEFAULT 0,
    IsSocialInstance INTEGER NOT NULL DEFAULT 0,
    ResetButtonVisible INTEGER NOT NULL DEFAULT 0,
    SearchArticles INTEGER NOT NULL DEFAULT 1,
    SearchEvents INTEGER NOT NULL DEFAULT 0,
    SearchEventsLimitByDays INTEGER,
    AutoAddChildCategories INTEGER NOT NULL DEFAULT 0,
    DisplayAllAuthors INTEGER NOT NULL DEFAULT 1,
    ShowAllCategories INTEGER NOT NULL DEFAULT 1,
    AutoComplete INTEGER NOT NULL DEFAULT 0,
    AutocompleteLinkFromNewsDetails INTEGER NOT NULL DEFAULT 0,
    ShowCFUseORBetweenElements INTEGER NOT NULL DEFAULT 0,
    SettingsJson TEXT NOT NULL DEFAULT '{}'         -- {"SearchByLetter": {"DisableLetterWithNoContent": true, "ShowCountByLetter": true}}
);
CREATE TABLE PortalSettings (
    PortalID INTEGER PRIMARY KEY,
    DaylightSavingTime INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE ModuleSettings (
    ModuleID INTEGER PRIMARY KEY,
    WhereToOpenModuleId INTEGER NOT NULL DEFAULT 0,
    WhereToOpenTabId INTEGER NOT NULL DEFAULT 0,
    EditorRole TEXT NOT NULL DEFAULT ''             -- also sees articles not yet approved
);
CREATE TABLE Articles (
    ArticleID INTEGER PRIMARY KEY,
    PortalID INTEGER NOT NULL,
    Title TEXT NOT NULL,
    Locale TEXT NOT NULL DEFAULT '',                -- '' for every locale
    Approved INTEGER NOT NULL DEFAULT 1,
    AuthorID INTEGER,                               -- the author's user id
    GroupID INTEGER                                 -- the social group
);
CREATE TABLE Authors (
    AuthorID INTEGER PRIMARY KEY,                   -- the author's user id
    PortalID INTEGER NOT NULL,
    DisplayName TEXT NOT NULL,
    GroupID INTEGER
);
CREATE TABLE CustomFields (
    CustomFieldID INTEGER PRIMARY KEY,
    ModuleID INTEGER NOT NULL,                      -- the news module that the field belongs to
    SortOrder INTEGER NOT NULL DEFAULT 0,
    ControlTypeID INTEGER NOT NULL,                 -- CFControlType
    Token TEXT NOT NULL DEFAULT '',
    ShowLabel INTEGER NOT NULL DEFAULT 1,
    LabelValue TEXT NOT NULL DEFAULT '',
    LabelHelp TEXT NOT NULL DEFAULT '',
    IsParent INTEGER NOT NULL DEFAULT 0,
    IsChilde INTEGER NOT NULL DEFAULT 0,
    ParentList TEXT NOT NULL DEFAULT '',            -- parent field ids, each followed by ';'
    ParentCustomFieldID INTEGER NOT NULL DEFAULT 0,
    MultiElementSearchViewType INTEGER NOT NULL DEFAULT 0,
    ValidationFocusOnError INTEGER NOT NULL DEFAULT 0,
    RangeMin NUMERIC,                               -- a slider's range, when RangeMax is set
    RangeMax NUMERIC,
    RangeStep NUMERIC,
    RangeCulture TEXT NOT NULL DEFAULT '',          -- the culture of a money range's currency
    Options TEXT                                    -- XML, e.g. <options><datasource>Datetime</datasource></options>
);
CREATE TABLE CustomFieldElements (
    FieldElementID INTEGER PRIMARY KEY,
    CustomFieldID INTEGER NOT NULL,
    Text TEXT NOT NULL,
    Locale TEXT NOT NULL DEFAULT '',                -- '' for every locale
    SortOrder INTEGER NOT NULL DEFAULT 0,
    DefSelected INTEGER NOT NULL DEFAULT 0,
    ParentElementID INTEGER                         -- the element of the parent field it belongs to
);
CREATE TABLE EventLog (
    LogID INTEGER PRIMARY KEY,
    LogDate TEXT NOT NULL,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    Message TEXT NOT NULL,
    Exception TEXT NOT NULL
);
