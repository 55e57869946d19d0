using System;
using System.Collections.Generic;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.CustomFields;
using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public class NewsDataController
    {
        /// <summary>
        /// The caller's portal, user and daylight-saving setting. The letter counts need none of
        /// them: what the user may see comes with the permissions.
        /// </summary>
        public NewsDataController(PortalSettings portalSettings, UserInfo userInfo, bool daylightSavingTime)
        {
        }

        /// <summary>
        /// One entry per first letter (filter.PartialSql) of the titles of the portal's articles
        /// that the permissions let the user see, in the options' locale (articles without a
        /// locale count in every locale), limited to the options' social group or user when
        /// they carry one. StartTagCount is the number of articles under the letter, Count the
        /// number of them that a page of NumberOfItemsToList items lists.
        /// </summary>
        public List<SearchLetter> SearchByLetter(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, SearchController.SearchSettings searchSettings, CustomFieldsFilter filter, CustomFieldsDB.CustomFieldsSearchOptions options)
        {
            List<SearchLetter> letters = new List<SearchLetter>();
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection,
                "SELECT " + filter.PartialSql + " AS Letter, COUNT(*) FROM Articles a"
                + " WHERE a.PortalID = @portal AND (@unapproved = 1 OR a.Approved = 1)"
                + " AND (@locale = '' OR a.Locale = '' OR a.Locale = @locale)"
                + " AND (@user = 0 OR a.AuthorID = @user) AND (@group = 0 OR a.GroupID = @group)"
                + " GROUP BY Letter ORDER BY Letter",
                "@portal", portalId, "@unapproved", permissions.SeeUnapproved ? 1 : 0, "@locale", options.LocaleCode ?? "",
                "@user", options.DNNUserID, "@group", options.DNNGroupID))
            {
                while (reader.Read())
                {
                    int count = reader.GetInt32(1);
                    letters.Add(new SearchLetter { StartsWith = reader.GetString(0), StartTagCount = count, Count = Math.Min(count, options.NumberOfItemsToList) });
                }
            }
            return letters;
        }
    }
}
