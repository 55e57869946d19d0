-- Example data: one portal with a search module per mode, each on its own tab, and the
-- results tab (4) that their DisplayResults names.
INSERT INTO HostSettings (SettingName, SettingValue) VALUES ('UseFriendlyUrls', 'N');
INSERT INTO Portals (PortalID, PortalName) VALUES (0, 'Example portal');
INSERT INTO Tabs (TabID, PortalID, TabName) VALUES (1, 0, 'Search'), (2, 0, 'Letters'), (3, 0, 'Fields'), (4, 0, 'Results');
INSERT INTO Modules (ModuleID, TabID, PortalID, ModuleTitle, ControlSrc, EditRoles) VALUES
    (1, 1, 0, 'Search the news', '~/DesktopModules/LanraVexNews/Search/ViewLanraVexNewsSearch.ascx', 'Editors'),
    (2, 2, 0, 'News by letter', '~/DesktopModules/LanraVexNews/Search/ViewLanraVexNewsSearch.ascx', 'Editors'),
    (3, 3, 0, 'Search by field', '~/DesktopModules/LanraVexNews/Search/ViewLanraVexNewsSearch.ascx', 'Editors'),
    (4, 4, 0, 'Search again', '~/DesktopModules/LanraVexNews/Search/ViewLanraVexNewsSearch.ascx', 'Editors');
INSERT INTO Users (UserID, PortalID, Username, DisplayName, IsSuperUser, Roles) VALUES
    (1, 0, 'host', 'Host', 1, ''),
    (2, 0, 'admin', 'Ada Admin', 0, 'Administrators;Registered Users'),
    (3, 0, 'editor', 'Eddie Editor', 0, 'Editors;Registered Users'),
    (4, 0, 'reader', 'Rita Reader', 0, 'Registered Users');

INSERT INTO SearchSettings (ModuleID, PortalID, SearchType, DisplayResults, SettingsJson, ResetButtonVisible, ShowCFUseORBetweenElements, DisplayStyle, AutoComplete) VALUES
    (1, 0, 0, '4-4', '{}', 0, 0, 'Default.css', 0),
    (2, 0, 1, '4-4', '{"SearchByLetter": {"DisableLetterWithNoContent": true, "ShowCountByLetter": true}}', 0, 0, 'Default.css', 0),
    (3, 0, 2, '4-4', '{}', 1, 1, 'Blue.css', 0),
    (4, 0, 0, '4-4', '{}', 0, 0, 'Default.css', 1);
INSERT INTO PortalSettings (PortalID, DaylightSavingTime) VALUES (0, 0);
INSERT INTO ModuleSettings (ModuleID, WhereToOpenModuleId, WhereToOpenTabId, EditorRole) VALUES (2, 0, 0, 'Editors');

INSERT INTO Authors (AuthorID, PortalID, DisplayName, GroupID) VALUES (3, 0, 'Eddie Editor', NULL), (2, 0, 'Ada Admin', NULL), (4, 0, 'Rita Reader', 5);
INSERT INTO Articles (PortalID, Title, Approved, AuthorID, GroupID) VALUES
    (0, 'Apple harvest begins', 1, 3, NULL),
    (0, 'Alpine trail reopens', 1, 2, NULL),
    (0, 'Berlin marathon results', 1, 3, NULL),
    (0, 'Zebra crossing repainted', 1, 2, NULL),
    (0, '7 wonders revisited', 1, 3, NULL),
    (0, '#1 story of the week', 1, 2, NULL),
    (0, 'Quiet draft', 0, 3, NULL),
    (0, 'Book club meets', 1, 4, 5);

-- The custom fields of module 3: one of each kind.
INSERT INTO CustomFields (CustomFieldID, ModuleID, SortOrder, ControlTypeID, Token, LabelValue, IsParent, IsChilde, ParentList, ParentCustomFieldID, MultiElementSearchViewType, RangeMin, RangeMax, RangeStep, RangeCulture, Options) VALUES
    (101, 3, 1, 1, '[CF:Keyword]', 'Keyword', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (102, 3, 2, 2, '[CF:Notes]', 'Notes', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (103, 3, 3, 3, '[CF:Rooms]', 'Rooms', 0, 0, '', 0, 0, 0, 12, 1, '', NULL),
    (104, 3, 4, 4, '[CF:Rating]', 'Rating', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (105, 3, 5, 5, '[CF:Price]', 'Price', 0, 0, '', 0, 0, 0, 1000, 50, 'en-US', NULL),
    (106, 3, 6, 6, '[CF:Email]', 'Email', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (107, 3, 7, 7, '[CF:Website]', 'Website', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (108, 3, 8, 8, '[CF:Body]', 'Body', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (109, 3, 9, 9, '[CF:Day]', 'Day', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (110, 3, 10, 10, '[CF:Hour]', 'Hour', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (111, 3, 11, 11, '[CF:Published]', 'Published', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (112, 3, 12, 12, '[CF:Featured]', 'Featured', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (113, 3, 13, 13, '[CF:Verified]', 'Verified', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (114, 3, 14, 14, '[CF:Size]', 'Size', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (115, 3, 15, 15, '[CF:Colours]', 'Colours', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (116, 3, 16, 16, '[CF:Author]', 'Author', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (117, 3, 17, 17, '[CF:Member]', 'Member', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (118, 3, 18, 18, '[CF:Joined]', 'Joined', 0, 0, '', 0, 0, NULL, NULL, NULL, '', '<options><datasource>Datetime</datasource></options>'),
    (119, 3, 19, 19, '[CF:Country]', 'Country', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (120, 3, 20, 20, '[CF:Region]', 'Region', 1, 0, '', 0, 0, NULL, NULL, NULL, '', NULL),
    (121, 3, 21, 20, '[CF:City]', 'City', 0, 1, '120;', 120, 0, NULL, NULL, NULL, '', NULL),
    (122, 3, 22, 23, '[CF:Topic]', 'Topic', 1, 0, '', 0, 3, NULL, NULL, NULL, '', NULL),
    (123, 3, 23, 23, '[CF:Subtopic]', 'Subtopic', 0, 1, '122;', 122, 3, NULL, NULL, NULL, '', NULL),
    (124, 3, 24, 22, '[CF:Tags]', 'Tags', 0, 0, '', 0, 4, NULL, NULL, NULL, '', NULL),
    (125, 3, 25, 21, '[CF:Format]', 'Format', 0, 0, '', 0, 0, NULL, NULL, NULL, '', NULL);
INSERT INTO CustomFieldElements (FieldElementID, CustomFieldID, Text, SortOrder, DefSelected, ParentElementID) VALUES
    (1141, 114, 'Small', 1, 0, NULL), (1142, 114, 'Large', 2, 0, NULL),
    (1151, 115, 'Red', 1, 0, NULL), (1152, 115, 'Green', 2, 0, NULL),
    (1201, 120, 'North', 1, 0, NULL), (1202, 120, 'South', 2, 0, NULL),
    (1211, 121, 'Oslo', 1, 0, 1201), (1212, 121, 'Bergen', 2, 0, 1201), (1213, 121, 'Rome', 3, 0, 1202),
    (1221, 122, 'Sports', 1, 0, NULL), (1222, 122, 'Culture', 2, 0, NULL),
    (1231, 123, 'Football', 1, 0, 1221), (1232, 123, 'Tennis', 2, 0, 1221), (1233, 123, 'Music', 3, 0, 1222),
    (1241, 124, 'Local', 1, 0, NULL), (1242, 124, 'World', 2, 0, NULL),
    (1251, 125, 'Print', 1, 0, NULL), (1252, 125, 'Online', 2, 1, NULL);
