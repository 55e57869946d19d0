// Stand-in for the DotNetNuke host (see README): the host's own tables (portals, tabs,
// modules, users) live in the site's SQLite database, created from Host.sql.
using System.Configuration;
using Mono.Data.Sqlite;

namespace DotNetNuke.Data
{
    internal static class HostData
    {
        /// <summary>
        /// Runs a query with its values bound as parameters (name, value, name, value, ...).
        /// </summary>
        internal static SqliteDataReader Read(SqliteConnection connection, string sql, params object[] parameters)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            }
            return command.ExecuteReader();
        }

        internal static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
