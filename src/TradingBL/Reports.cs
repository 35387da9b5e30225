/*
 * Works with the risk side in two ways: it posts a pipe-joined text request to a message queue,
 * and it reads stock_view rows into the caller's template table. The segment map turns an
 * eMktSegmentsIdx value into the name that stock_view stores in column "1".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Messaging;
using System.Text;
using FT.GenericBL;
using Npgsql;

namespace FT.TradingBL
{
    public static class Reports
    {
        private static readonly Dictionary<int, string> dictSegments = new Dictionary<int, string>
        {
            { (int)eMktSegmentsIdx.NSE, "NSE" },
            { (int)eMktSegmentsIdx.BSE, "BSE" },
            { (int)eMktSegmentsIdx.MSE, "MSE" },
            { (int)eMktSegmentsIdx.DSE, "DSE" }
        };

        /// <summary>
        /// Sends the request for a page's data of a user and group to the risk server's queue; "Y" when sent, "N" when it can't be.
        /// </summary>
        public static string GenerateRMSQSRequest(string strOMConString, string strUserId, string strGroupId, string strUserCode, string strGroupCode,
            int intPageId, string strMsmqPath, string strManagerVersion, string strRequestData)
        {
            try
            {
                // For page 5 this gives, for example, "U1|G1|UC|GC|5|10.1|data"; a null field
                // joins as empty text.
                string strRequest = string.Join("|", strUserId, strGroupId, strUserCode, strGroupCode, intPageId.ToString(), strManagerVersion, strRequestData);
                Message objMessage = new Message();
                objMessage.BodyStream = new MemoryStream(Encoding.ASCII.GetBytes(strRequest));
                new MessageQueue(strMsmqPath).Send(objMessage);
                return "Y";
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing queue, is logged and reported as "N" rather than
                // thrown.
                ErrorLog.WriteLog("Reports", "GenerateRMSQSRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return "N";
            }
        }

        /// <summary>
        /// Fills the template table with the stock view rows of a user and group: every segment for exchange 0,
        /// else that exchange's segment and the COMBINED rows of its scrips; a symbol or ISIN, when given, filters.
        /// </summary>
        public static DataTable GetStockView(string strOMConString, string strUserId, string strGroupId, int intExchange, string strSymbol, string strISIN,
            DataTable dt4Templ, string strManagerVersion, string strOFConString, int intPageNo, string strSortColumn, string strSortOrder)
        {
            // An index outside the map, such as 0, gives an empty segment, and an empty segment,
            // symbol or ISIN turns that filter off. With 2, the result keeps the BSE rows plus the
            // COMBINED rows whose ISIN ("5002") also has a BSE row. Rows sort by symbol, and
            // within a symbol the segment rows come before COMBINED, since false sorts first.
            string strSegment = dictSegments.ContainsKey(intExchange) ? dictSegments[intExchange] : string.Empty;
            DataTable dtStockView = DataAccess.GetDataTable(strOMConString,
                "SELECT * FROM stock_view WHERE user_id = @user_id AND group_id = @group_id" +
                " AND (@segment = '' OR \"1\" = @segment OR (\"1\" = 'COMBINED' AND \"5002\" IN" +
                " (SELECT \"5002\" FROM stock_view WHERE user_id = @user_id AND group_id = @group_id AND \"1\" = @segment)))" +
                " AND (@symbol = '' OR \"31\" = @symbol) AND (@isin = '' OR \"5002\" = @isin)" +
                " ORDER BY \"31\", \"1\" = 'COMBINED', \"1\"",
                new NpgsqlParameter("user_id", strUserId), new NpgsqlParameter("group_id", strGroupId), new NpgsqlParameter("segment", strSegment),
                new NpgsqlParameter("symbol", strSymbol), new NpgsqlParameter("isin", strISIN));

            // Only template columns that stock_view also has are copied, as strings. The template
            // must hold the four nSellOf columns, and stock_view must hold 5013, 5009, 5005 and
            // 5032, or the indexers throw.
            foreach (DataRow drStock in dtStockView.Rows)
            {
                DataRow drTempl = dt4Templ.NewRow();
                foreach (DataColumn dcTempl in dt4Templ.Columns)
                {
                    if (dtStockView.Columns.Contains(dcTempl.ColumnName))
                        drTempl[dcTempl] = Convert.ToString(drStock[dcTempl.ColumnName]);
                }
                drTempl["nSellOfToday"] = Convert.ToString(drStock["5013"]);
                drTempl["nSellOfReceivables"] = Convert.ToString(drStock["5009"]);
                drTempl["nSellOfDemat"] = Convert.ToString(drStock["5005"]);
                drTempl["nSellOfPOOL"] = Convert.ToString(drStock["5032"]);
                // Rows go into the caller's table, which is also returned, so a table that is
                // already filled keeps its old rows.
                dt4Templ.Rows.Add(drTempl);
            }
            return dt4Templ;
        }
    }
}
