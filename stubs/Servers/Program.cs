// Stand-ins for the risk server and the order management server, which are not rebuilt here.
// The risk server's stand-in takes the stock view requests off its queue (the stock view is already in the database).
// The order server's stand-in takes each collateral quantity modification off its queue, reads it by the page's layout
// and writes each changed quantity into the stock view: DP into the COMBINED row's 5019, POOL into its 5034,
// a segment into that segment row's 5024, with the COMBINED row's 5024 their sum. A message it can't read is dropped.
// Usage: mono Servers.exe RMS_QUEUE_FOLDER PG_QUEUE_FOLDER CONNECTION_STRING
using System;
using System.IO;
using System.Messaging;
using System.Text;
using Npgsql;

namespace FT.Stubs
{
    public static class Program
    {
        private static readonly string[] strQtyFields = { "DP", "POOL", "NSE", "BSE", "MSE", "DSE" };

        public static void Main(string[] args)
        {
            MessageQueue objRMSQueue = new MessageQueue(args[0]);
            MessageQueue objPGQueue = new MessageQueue(args[1]);
            Console.WriteLine("Risk and order server stand-ins reading " + args[0] + " and " + args[1]);
            while (true)
            {
                byte[] bytRequest = TryReceive(objRMSQueue);
                if (bytRequest != null)
                    Console.WriteLine("Risk server: stock view request " + Encoding.ASCII.GetString(bytRequest));

                byte[] bytMessage = TryReceive(objPGQueue);
                if (bytMessage != null)
                {
                    try
                    {
                        ApplyCollateralQty(bytMessage, args[2]);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Order server: message dropped, " + ex.Message);
                    }
                }
            }
        }

        private static byte[] TryReceive(MessageQueue objQueue)
        {
            try
            {
                MemoryStream msBody = new MemoryStream();
                objQueue.Receive(TimeSpan.FromMilliseconds(100)).BodyStream.CopyTo(msBody);
                return msBody.ToArray();
            }
            catch (MessageQueueException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a collateral quantity modification: a 40 byte header, the dealer fields, six (changed, quantity) pairs,
        /// ErrorCode1 (four bytes in the 1148 byte message of a 10.x manager, else two) and ErrorString.
        /// </summary>
        public static void ApplyCollateralQty(byte[] bytMessage, string strConString)
        {
            BinaryReader brMessage = new BinaryReader(new MemoryStream(bytMessage));
            brMessage.ReadBytes(20);
            int intMsgLength = brMessage.ReadInt16();
            if ((intMsgLength != 1146 && intMsgLength != 1148) || bytMessage.Length != intMsgLength)
                throw new InvalidDataException("length " + bytMessage.Length + " for message length " + intMsgLength);

            brMessage.ReadBytes(18 + 4 + 16 + 16);
            string strDealerId = ReadText(brMessage, 16);
            string strGroupId = ReadText(brMessage, 16);
            string strISIN = ReadText(brMessage, 12);
            brMessage.ReadBytes(16);

            using (NpgsqlConnection dbConnection = new NpgsqlConnection(strConString))
            {
                dbConnection.Open();
                foreach (string strField in strQtyFields)
                {
                    bool blnChanged = brMessage.ReadBoolean();
                    int intQty = brMessage.ReadInt32();
                    if (!blnChanged)
                        continue;

                    string strSql;
                    if (strField == "DP" || strField == "POOL")
                        strSql = "UPDATE stock_view SET \"" + (strField == "DP" ? "5019" : "5034") + "\" = @qty WHERE user_id = @user_id AND group_id = @group_id AND \"5002\" = @isin AND \"1\" = 'COMBINED'";
                    else
                        strSql = "UPDATE stock_view SET \"5024\" = @qty WHERE user_id = @user_id AND group_id = @group_id AND \"5002\" = @isin AND \"1\" = @segment;" +
                            " UPDATE stock_view SET \"5024\" = (SELECT coalesce(sum(\"5024\"), 0) FROM stock_view WHERE user_id = @user_id AND group_id = @group_id AND \"5002\" = @isin AND \"1\" <> 'COMBINED')" +
                            " WHERE user_id = @user_id AND group_id = @group_id AND \"5002\" = @isin AND \"1\" = 'COMBINED'";

                    using (NpgsqlCommand dbCommand = new NpgsqlCommand(strSql, dbConnection))
                    {
                        dbCommand.Parameters.AddWithValue("qty", intQty);
                        dbCommand.Parameters.AddWithValue("user_id", strDealerId);
                        dbCommand.Parameters.AddWithValue("group_id", strGroupId);
                        dbCommand.Parameters.AddWithValue("isin", strISIN);
                        dbCommand.Parameters.AddWithValue("segment", strField);
                        dbCommand.ExecuteNonQuery();
                    }
                    Console.WriteLine("Order server: " + strDealerId + "/" + strGroupId + " " + strISIN + " " + strField + " collateral qty " + intQty);
                }
            }
        }

        private static string ReadText(BinaryReader brMessage, int intWidth)
        {
            return Encoding.ASCII.GetString(brMessage.ReadBytes(intWidth)).TrimEnd('\0', ' ');
        }
    }
}
