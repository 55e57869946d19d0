/*
 * Loads a news module's search settings from the SearchSettings table, including a JSON column
 * that is deserialized into SearchSettingsJson. It also provides helpers for the letter bar.
 * SearchSettings builds the cache key for letter counts per module, portal and culture.
 * SearchByLetterHelper supplies an A-to-Z alphabet, a first-letter SQL expression over the alias a
 * (the alias NewsDataController.SearchByLetter gives Articles), and a total over the letter
 * results.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Script.Serialization;
using DotNetNuke.Entities.Portals;
using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public class SearchController
    {
        /// <summary>The module's search settings from the table SearchSettings, or null.</summary>
        public SearchSettings GetSearchSettings(int portalId, int moduleId)
        {
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection, "SELECT * FROM SearchSettings WHERE PortalID = @portal AND ModuleID = @module", "@portal", portalId, "@module", moduleId))
            {
                // Only the first row is read. When the portal and module have no row, null is
                // returned rather than defaults, so callers must check for it.
                if (!reader.Read())
                {
                    return null;
                }
                // SQLite returns integers as long, so Flag converts them and any non-zero value
                // counts as true. SearchEventsLimitByDays is the one column that may be NULL here:
                // anything but a long gives null. A JSON text of null deserializes to null and is
                // replaced by a default SearchSettingsJson.
                return new SearchSettings
                {
                    ModuleID = moduleId,
                    SearchType = (SearchType)Flag(reader, "SearchType"),
                    Visibility = (Visibility)Flag(reader, "Visibility"),
                    DisplayResults = (string)reader["DisplayResults"],
                    SearchWay = (string)reader["SearchWay"],
                    SearchTemplate = (string)reader["SearchTemplate"],
                    DisplayStyle = (string)reader["DisplayStyle"],
                    SearchButtonPosition = (string)reader["SearchButtonPosition"],
                    Imported = Flag(reader, "Imported") != 0,
                    IsSocialInstance = Flag(reader, "IsSocialInstance") != 0,
                    ResetButtonVisible = Flag(reader, "ResetButtonVisible") != 0,
                    SearchArticles = Flag(reader, "SearchArticles") != 0,
                    SearchEvents = Flag(reader, "SearchEvents") != 0,
                    SearchEventsLimitByDays = reader["SearchEventsLimitByDays"] is long ? (int?)Flag(reader, "SearchEventsLimitByDays") : null,
                    AutoAddChildCategories = Flag(reader, "AutoAddChildCategories") != 0,
                    DisplayAllAuthors = Flag(reader, "DisplayAllAuthors") != 0,
                    ShowAllCategories = Flag(reader, "ShowAllCategories") != 0,
                    AutoComplete = Flag(reader, "AutoComplete") != 0,
                    AutocompleteLinkFromNewsDetails = Flag(reader, "AutocompleteLinkFromNewsDetails") != 0,
                    ShowCFUseORBetweenElements = Flag(reader, "ShowCFUseORBetweenElements") != 0,
                    SettingsJson = new JavaScriptSerializer().Deserialize<SearchSettingsJson>((string)reader["SettingsJson"]) ?? new SearchSettingsJson()
                };
            }
        }

        private static int Flag(SqliteDataReader reader, string column)
        {
            return System.Convert.ToInt32(reader[column]);
        }

        public class SearchSettings
        {
            public int ModuleID { get; set; }
            public SearchType SearchType { get; set; }
            public Visibility Visibility { get; set; }

            /// <summary>The results tab and module.</summary>
            public string DisplayResults { get; set; }

            /// <summary>One of the SearchWay constants.</summary>
            public string SearchWay { get; set; }
            public string SearchTemplate { get; set; }
            public string DisplayStyle { get; set; }
            public string SearchButtonPosition { get; set; }
            public bool Imported { get; set; }
            public bool IsSocialInstance { get; set; }
            public bool ResetButtonVisible { get; set; }
            public bool SearchArticles { get; set; }
            public bool SearchEvents { get; set; }
            public int? SearchEventsLimitByDays { get; set; }
            public bool AutoAddChildCategories { get; set; }
            public bool DisplayAllAuthors { get; set; }
            public bool ShowAllCategories { get; set; }
            public bool AutoComplete { get; set; }
            public bool AutocompleteLinkFromNewsDetails { get; set; }
            public bool ShowCFUseORBetweenElements { get; set; }
            public SearchSettingsJson SettingsJson { get; set; }

            /// <summary>The cache key of this module's letter counts for a portal and culture.</summary>
            public string ContentCacheKey(int portalId, string cultureCode)
            {
                // For ModuleID 12, portal 0 and culture "en-US", the key is
                // LanraVexNews_SearchByLetter_12_0_en-US. A null culture leaves the key ending in
                // an underscore.
                return "LanraVexNews_SearchByLetter_" + ModuleID + "_" + portalId + "_" + cultureCode;
            }
        }

        /// <summary>The settings kept as JSON in the column SettingsJson.</summary>
        public class SearchSettingsJson
        {
            public SearchSettingsJson()
            {
                // Set here so SearchByLetter is never null on a new object. JSON that lacks that
                // property keeps this default after deserializing.
                SearchByLetter = new SearchByLetterSettings();
            }

            public SearchByLetterSettings SearchByLetter { get; set; }
        }

        public class SearchByLetterSettings
        {
            public bool DisableLetterWithNoContent { get; set; }
            public bool ShowCountByLetter { get; set; }
        }

        /// <summary>The letter bar's alphabet and the SQL that takes an article's first letter.</summary>
        public class SearchByLetterHelper
        {
            public SearchByLetterHelper(PortalSettings portalSettings, SearchSettings searchSettings)
            {
                // The letters A to Z, upper-cased by the portal's culture.
                TextInfo textInfo = new CultureInfo(portalSettings.DefaultLanguage).TextInfo;
                // Range('a', 26) yields code points 97 to 122, each upper-cased by the portal
                // culture's TextInfo. For most cultures this gives A to Z, but Turkish, for
                // example, turns i into İ.
                SearchAlphabetList = Enumerable.Range('a', 26).Select(c => textInfo.ToUpper(((char)c).ToString())).ToList();
            }

            public List<string> SearchAlphabetList { get; private set; }

            /// <summary>The upper-cased first character of the article's title.</summary>
            public string GetPartialSql(string cultureCode)
            {
                // Takes the title's first character after any leading spaces. SQLite's built-in
                // UPPER changes only ASCII letters.
                return "UPPER(SUBSTR(LTRIM(a.Title), 1, 1))";
            }

            /// <summary>The number of articles over every group.</summary>
            public int GetAllCount(List<SearchLetter> letters)
            {
                // Sums StartTagCount, the full per-letter count, not the page-limited Count. For
                // letters A:3 and B:5 it returns 8; an empty list gives 0.
                return letters.Sum(l => l.StartTagCount);
            }
        }
    }
}
