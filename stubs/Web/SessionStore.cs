// Stand-in for the other product's session store, a sign-in service that is not rebuilt here:
// the session key of a user and group is read from the database's session_keys table.
using System;
using System.Configuration;
using System.Data;
using FT.TradingBL;
using Npgsql;

namespace FT.iNetNet
{
    public static class CommonMethods
    {
        /// <summary>
        /// The session key held for the user and group, an empty string when there is none.
        /// </summary>
        public static string GetSessionId(string strUserId, string strGroupId, int intSessionType)
        {
            DataTable dtKey = DataAccess.GetDataTable(ConfigurationManager.ConnectionStrings["OMConString"].ConnectionString,
                "SELECT session_key FROM session_keys WHERE user_id = @user_id AND group_id = @group_id AND session_type = @session_type",
                new NpgsqlParameter("user_id", strUserId ?? string.Empty), new NpgsqlParameter("group_id", strGroupId ?? string.Empty),
                new NpgsqlParameter("session_type", intSessionType));
            return dtKey.Rows.Count > 0 ? Convert.ToString(dtKey.Rows[0]["session_key"]) : string.Empty;
        }
    }
}
