using System;
using System.Configuration;
using DotNetNuke.Entities.Portals;
using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// The module's data: its SQLite database (connection string SiteSqlServer), and the
    /// error log kept in its table EventLog.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Records an error with its message, the user and the portal in the table EventLog.
        /// </summary>
        public static void LogException(Exception ex, string message, int userId, PortalSettings portalSettings)
        {
            using (SqliteConnection connection = Open())
            {
                Execute(connection, "INSERT INTO EventLog (LogDate, PortalID, UserID, Message, Exception) VALUES (@date, @portal, @user, @message, @exception)",
                    "@date", DateTime.UtcNow.ToString("s"), "@portal", portalSettings.PortalId, "@user", userId, "@message", message, "@exception", ex.ToString());
            }
        }

        internal static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs a query with its values bound as parameters (name, value, name, value, ...).
        /// </summary>
        internal static SqliteDataReader Read(SqliteConnection connection, string sql, params object[] parameters)
        {
            return Command(connection, sql, parameters).ExecuteReader();
        }

        internal static void Execute(SqliteConnection connection, string sql, params object[] parameters)
        {
            Command(connection, sql, parameters).ExecuteNonQuery();
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] parameters)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            }
            return command;
        }
    }
}
