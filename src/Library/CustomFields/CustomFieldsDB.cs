/*
 * Reads a news module's custom fields and their elements from SQLite. GetCustomFields maps each
 * CustomFields row to a CustomFieldInfo. GetMultiControlsElementsByParent finds a field's child
 * fields and fetches, for each, the elements under the selected parent elements. Element queries
 * from here and from CustomFieldInfo all go through GetElements, which adds a locale filter to a
 * caller-built WHERE clause. InList turns an id string into numbered parameters, so the ids are
 * bound rather than pasted into the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Core;
using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    public static class CustomFieldsDB
    {
        /// <summary>The custom fields of a news module in their order.</summary>
        public static List<CustomFieldInfo> GetCustomFields(int moduleId)
        {
            List<CustomFieldInfo> fields = new List<CustomFieldInfo>();
            // CustomFieldID breaks ties in SortOrder, so fields with the same SortOrder keep a
            // fixed order.
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection, "SELECT * FROM CustomFields WHERE ModuleID = @module ORDER BY SortOrder, CustomFieldID", "@module", moduleId))
            {
                while (reader.Read())
                {
                    // RangeSource is built only when RangeMax is not NULL, and then RangeMin,
                    // RangeStep and RangeCulture are read too. Options text is parsed as XML, so
                    // malformed text throws from XDocument.Parse.
                    fields.Add(new CustomFieldInfo
                    {
                        CustomFieldID = Convert.ToInt32(reader["CustomFieldID"]),
                        ControlTypeID = Convert.ToInt32(reader["ControlTypeID"]),
                        Token = (string)reader["Token"],
                        ShowLabel = Convert.ToInt32(reader["ShowLabel"]) != 0,
                        LabelValue = (string)reader["LabelValue"],
                        LabelHelp = (string)reader["LabelHelp"],
                        IsParent = Convert.ToInt32(reader["IsParent"]) != 0,
                        IsChilde = Convert.ToInt32(reader["IsChilde"]) != 0,
                        ParentList = (string)reader["ParentList"],
                        ParentCustomFieldID = Convert.ToInt32(reader["ParentCustomFieldID"]),
                        MultiElementSearchViewType = (MultiElementSearchViewType)Convert.ToInt32(reader["MultiElementSearchViewType"]),
                        ValidationFocusOnError = Convert.ToInt32(reader["ValidationFocusOnError"]) != 0,
                        RangeSource = reader["RangeMax"] is DBNull ? null : new CustomFieldRange
                        {
                            Min = Convert.ToDecimal(reader["RangeMin"]),
                            Max = Convert.ToDecimal(reader["RangeMax"]),
                            Step = Convert.ToDecimal(reader["RangeStep"]),
                            Culture = (string)reader["RangeCulture"]
                        },
                        Options = reader["Options"] is DBNull ? null : XDocument.Parse((string)reader["Options"])
                    });
                }
            }
            return fields;
        }

        /// <summary>
        /// The elements of the child fields of a field (ParentCustomFieldID) that belong to the
        /// selected parent elements ("5", "5_9" or "5;9;"), grouped by child field in the
        /// fields' order. A child field without such elements gets one element whose
        /// FieldElementID is 0.
        /// </summary>
        public static List<CFMultiElementInfo> GetMultiControlsElementsByParent(int customFieldID, int articleId, int controlTypeID, int layoutRowID, string selectedValues, string cultureCode)
        {
            List<CFMultiElementInfo> elements = new List<CFMultiElementInfo>();
            List<int> children = new List<int>();
            // Collecting the child ids first ends this reader and connection before the per-child
            // queries, each of which opens its own connection.
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection, "SELECT CustomFieldID FROM CustomFields WHERE ParentCustomFieldID = @field ORDER BY SortOrder, CustomFieldID", "@field", customFieldID))
            {
                while (reader.Read())
                {
                    children.Add(reader.GetInt32(0));
                }
            }
            foreach (int child in children)
            {
                // A CustomFieldInfo with only its id set is enough, because
                // MultiControlChildeElements uses only CustomFieldID. For example, selectedValues
                // "5_9" binds @id0 = 5 and @id1 = 9.
                List<CFMultiElementInfo> childElements = new CustomFieldInfo { CustomFieldID = child }.MultiControlChildeElements(selectedValues, cultureCode);
                // The placeholder keeps at least one entry per child field. With children 7 and 8
                // where only 7 has matches, the list ends with an element whose CustomFieldID is
                // 8, FieldElementID 0 and Text "".
                elements.AddRange(childElements.Any() ? childElements : new List<CFMultiElementInfo> { new CFMultiElementInfo { CustomFieldID = child, FieldElementID = 0, Text = "" } });
            }
            return elements;
        }

        /// <summary>
        /// The parameter list "@id0, @id1, ..." of the whole numbers in a list of ids separated
        /// by ";" or "_", whose values it adds to the parameters.
        /// </summary>
        internal static string InList(string ids, List<object> parameters)
        {
            List<string> names = new List<string>();
            // Empty pieces are dropped, so "5;9;" gives 5 and 9. Pieces that are not whole
            // numbers, such as "x", are skipped.
            foreach (string id in ids.Split(new[] { ';', '_' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int value;
                if (int.TryParse(id, out value))
                {
                    // Names count only the kept ids, so "5;x;9" gives @id0 and @id1 with no gap.
                    // Each name is followed by its value, the pairing DataAccess expects.
                    names.Add("@id" + names.Count);
                    parameters.Add(names[names.Count - 1]);
                    parameters.Add(value);
                }
            }
            // With no valid ids the result is empty and the caller's SQL reads IN (), which SQLite
            // accepts as matching nothing.
            return string.Join(", ", names);
        }

        internal static List<CFMultiElementInfo> GetElements(string where, string cultureCode, params object[] parameters)
        {
            List<CFMultiElementInfo> elements = new List<CFMultiElementInfo>();
            // The where text is pasted into the SQL as is, so it must use the alias e and bind its
            // values as parameters. @culture is appended last; a null culture becomes "", which
            // admits elements of every locale, and elements with an empty Locale match any
            // culture.
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection,
                "SELECT e.FieldElementID, e.CustomFieldID, e.Text, e.DefSelected FROM CustomFieldElements e WHERE " + where
                + " AND (@culture = '' OR e.Locale = '' OR e.Locale = @culture) ORDER BY e.CustomFieldID, e.SortOrder, e.FieldElementID",
                parameters.Concat(new object[] { "@culture", cultureCode ?? "" }).ToArray()))
            {
                while (reader.Read())
                {
                    elements.Add(new CFMultiElementInfo { FieldElementID = reader.GetInt32(0), CustomFieldID = reader.GetInt32(1), Text = reader.GetString(2), DefSelected = reader.GetInt32(3) != 0 });
                }
            }
            return elements;
        }

        /// <summary>The paging, locale, user and social filters of an article query.</summary>
        public class CustomFieldsSearchOptions
        {
            public UserInfo UserInfo { get; set; }
            public int PortalID { get; set; }
            public string ArticlesQuery { get; set; }
            public int ItemsFrom { get; set; }
            public int ItemsTo { get; set; }
            /// <summary>
            /// Caps each letter's Count in SearchByLetter: with 10 here, a letter with 25 articles
            /// gets Count 10.
            /// </summary>
            public int NumberOfItemsToList { get; set; }
            public string LocaleCode { get; set; }
            public bool DaylightSavingTime { get; set; }
            /// <summary>
            /// 0 turns off the author filter in SearchByLetter; DNNGroupID works the same way for
            /// the group filter.
            /// </summary>
            public int DNNUserID { get; set; }
            public int DNNGroupID { get; set; }
        }
    }
}
