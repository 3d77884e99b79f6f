/*
 * Runs commands on a SQLite database file through one SQLiteConnection. Each command is attached
 * to the shared connection, which the first command opens and which stays open until Dispose.
 * ExecuteNonQuery returns the count of affected rows, and FillDataSet copies query results into a
 * new DataSet.
 */
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using DSUtilities.Database;

namespace SQLiteDbApi
{
    /// <summary>
    /// Runs commands on a SQLite database file. The file is opened by the first command, and SQLite creates it when it is missing.
    /// </summary>
    public sealed class SqlDbApi : IDatabaseApi
    {
        private readonly SQLiteConnection connection;

        public SqlDbApi(ConnectionSettings connectionSettings)
        {
            var builder = new SQLiteConnectionStringBuilder
                              {
                                  DataSource = connectionSettings.DatabaseFilePath.Replace('\\', Path.DirectorySeparatorChar)
                              };
            connection = new SQLiteConnection(builder.ConnectionString);
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            return GetOpenCommand(command).ExecuteNonQuery();
        }

        public DataSet FillDataSet(DbCommand command)
        {
            var dataSet = new DataSet();
            // The cast needs a SQLiteCommand; any other DbCommand type throws
            // InvalidCastException.
            using (var adapter = new SQLiteDataAdapter((SQLiteCommand)GetOpenCommand(command)))
            {
                adapter.Fill(dataSet);
            }

            return dataSet;
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        private DbCommand GetOpenCommand(DbCommand command)
        {
            // Opened on demand and left open, so later commands reuse it; a failed Open throws to
            // the caller.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // The caller still owns the command; only its Connection is set.
            command.Connection = connection;
            return command;
        }
    }
}
