/*
 * Reads a portal's authors from the Authors table into a list of Author objects. Each call opens
 * its own connection through DataAccess, and the connection and reader are disposed once the rows
 * are read.
 */
using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.Library.Core;
using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews
{
    public static class Authors
    {
        /// <summary>The portal's authors from the table Authors.</summary>
        public static List<Author> GetAuthors(int portalId)
        {
            List<Author> authors = new List<Author>();
            using (SqliteConnection connection = DataAccess.Open())
            using (SqliteDataReader reader = DataAccess.Read(connection, "SELECT AuthorID, DisplayName, GroupID FROM Authors WHERE PortalID = @portal", "@portal", portalId))
            {
                while (reader.Read())
                {
                    // A NULL GroupID becomes a null GroupID, so an author with no social group is
                    // kept in the list instead of making GetInt32 fail.
                    authors.Add(new Author { AuthorID = reader.GetInt32(0), DisplayName = reader.GetString(1), GroupID = reader.IsDBNull(2) ? (int?)null : reader.GetInt32(2) });
                }
            }
            // When the portal has no authors, this is an empty list, not null.
            return authors;
        }

        public class Author
        {
            /// <summary>The author's user id.</summary>
            public int AuthorID { get; set; }
            public string DisplayName { get; set; }

            /// <summary>The social group that the author writes for, if any.</summary>
            public int? GroupID { get; set; }
        }
    }
}
