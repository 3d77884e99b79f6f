using System;
using System.Data;
using System.Data.Common;

namespace DSUtilities.Database
{
    /// <summary>
    /// Runs commands on one database.
    /// </summary>
    public interface IDatabaseApi : IDisposable
    {
        /// <summary>
        /// Runs a command that returns no rows.
        /// </summary>
        /// <returns>The number of rows changed.</returns>
        int ExecuteNonQuery(DbCommand command);

        /// <summary>
        /// Runs a query and returns its rows.
        /// </summary>
        DataSet FillDataSet(DbCommand command);
    }
}
