/*
 * Opens a PostgreSQL connection per call, binds the given parameters to the SQL and fills a new
 * DataTable, which is empty when no rows match.
 */
using System.Data;
using Npgsql;

namespace FT.TradingBL
{
    /// <summary>
    /// Runs a parameterised query against the PostgreSQL database of a connection string.
    /// </summary>
    internal static class DataAccess
    {
        public static DataTable GetDataTable(string strConString, string strSql, params NpgsqlParameter[] objParams)
        {
            DataTable dtResult = new DataTable();
            using (NpgsqlConnection dbConnection = new NpgsqlConnection(strConString))
            using (NpgsqlCommand dbCommand = new NpgsqlCommand(strSql, dbConnection))
            {
                dbCommand.Parameters.AddRange(objParams);
                using (NpgsqlDataAdapter dbAdapter = new NpgsqlDataAdapter(dbCommand))
                {
                    // Fill opens the closed connection and closes it again; the using blocks
                    // dispose the connection and command even when the query throws.
                    dbAdapter.Fill(dtResult);
                }
            }
            return dtResult;
        }
    }
}
