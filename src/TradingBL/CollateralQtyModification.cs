/*
 * Holds the fields of a collateral quantity modification, reads supporting values from PostgreSQL
 * through DataAccess, and packs the fields into a fixed-width binary message for a message queue.
 * The layout is a 40 byte header, 96 bytes of dealer fields, 30 bytes of quantity pairs,
 * ErrorCode1 and 978 bytes of ErrorString. That totals 1146 bytes, or 1148 when the manager
 * version is in the 10.x list. MsgLength is written as set and never computed from the layout.
 */
using System;
using System.Data;
using System.IO;
using System.Messaging;
using System.Text;
using FT.GenericBL;
using Npgsql;

namespace FT.TradingBL
{
    /// <summary>
    /// The collateral quantity modification message to the order management server, and the data it needs.
    /// </summary>
    public class CollateralQtyModification
    {
        #region Message Fields

        public int MsgCode { get; set; }
        public int ErrorCode { get; set; }
        public string TimeStamp1 { get; set; }
        public int MsgLength { get; set; }
        public string AlphaChar { get; set; }
        public string ManagerId { get; set; }

        public string InitiatorCode { get; set; }
        public string InitiatorId { get; set; }
        public string DealerCode { get; set; }
        public string DealerId { get; set; }
        public string GroupId { get; set; }
        public string ISIN { get; set; }
        public string BenificiaryId { get; set; }

        public bool IsDPCollChange { get; set; }
        public bool IsPOOLCollChange { get; set; }
        public bool IsNSECollChange { get; set; }
        public bool IsBSECollChange { get; set; }
        public bool IsMCXSXCollChange { get; set; }
        public bool IsDSECollChange { get; set; }
        public int DPNewCollQty { get; set; }
        public int POOLNewCollQty { get; set; }
        public int NSENewCollQty { get; set; }
        public int BSENewCollQty { get; set; }
        public int MCXSXNewCollQty { get; set; }
        public int DSENewCollQty { get; set; }

        public int ErrorCode1 { get; set; }
        public string ErrorString { get; set; }

        #endregion

        #region Member Functions

        /// <summary>
        /// Reads the first row of collateral_block_logic, so that table must hold a row with a
        /// non-null n_block_logic, or the call throws.
        /// </summary>
        public int GetCollateralBlockLogic(string strOMConString)
        {
            DataTable dtLogic = DataAccess.GetDataTable(strOMConString, "SELECT n_block_logic FROM collateral_block_logic");
            return Convert.ToInt32(dtLogic.Rows[0]["n_block_logic"]);
        }

        /// <summary>
        /// Gives an empty string when no dealer matches the order server IP; the first row wins
        /// when several match.
        /// </summary>
        public string GetPGDealerID(string strWebAdminConString, string strOMIP)
        {
            DataTable dtDealer = DataAccess.GetDataTable(strWebAdminConString, "SELECT pg_dealer_id FROM pg_dealers WHERE om_ip = @om_ip",
                new NpgsqlParameter("om_ip", strOMIP));
            return dtDealer.Rows.Count > 0 ? Convert.ToString(dtDealer.Rows[0]["pg_dealer_id"]) : string.Empty;
        }

        /// <summary>
        /// The result is empty when the user and group have no DP details.
        /// </summary>
        public DataTable GetODINDPDetails(string strUserId, string strGroupId, string strOMConString)
        {
            return DataAccess.GetDataTable(strOMConString,
                "SELECT beneficiary_account_number AS \"nBeneficiaryAccountNumber\" FROM dp_details WHERE user_id = @user_id AND group_id = @group_id",
                new NpgsqlParameter("user_id", strUserId), new NpgsqlParameter("group_id", strGroupId));
        }

        /// <summary>
        /// Sends the message, MsgLength bytes, to the order server's queue. Text fields are ASCII padded with NULs, numbers little-endian;
        /// a 10.x manager takes ErrorCode1 as four bytes instead of two.
        /// </summary>
        public void SendDataToOMS(string strQueuePath, string strManagerVersion)
        {
            MemoryStream msMessage = new MemoryStream();
            BinaryWriter bwMessage = new BinaryWriter(msMessage);

            // BinaryWriter writes numbers little-endian, and these short casts make each one two
            // bytes wide.
            bwMessage.Write((short)MsgCode);
            bwMessage.Write((short)ErrorCode);
            WriteText(bwMessage, TimeStamp1, 16);
            bwMessage.Write((short)MsgLength);
            WriteText(bwMessage, AlphaChar, 2);
            WriteText(bwMessage, ManagerId, 16);

            WriteText(bwMessage, InitiatorCode, 4);
            WriteText(bwMessage, InitiatorId, 16);
            WriteText(bwMessage, DealerCode, 16);
            WriteText(bwMessage, DealerId, 16);
            WriteText(bwMessage, GroupId, 16);
            WriteText(bwMessage, ISIN, 12);
            WriteText(bwMessage, BenificiaryId, 16);

            WriteQty(bwMessage, IsDPCollChange, DPNewCollQty);
            WriteQty(bwMessage, IsPOOLCollChange, POOLNewCollQty);
            WriteQty(bwMessage, IsNSECollChange, NSENewCollQty);
            WriteQty(bwMessage, IsBSECollChange, BSENewCollQty);
            WriteQty(bwMessage, IsMCXSXCollChange, MCXSXNewCollQty);
            WriteQty(bwMessage, IsDSECollChange, DSENewCollQty);

            // The version must equal a trimmed list entry exactly, and the list is parsed from
            // configuration again on every send.
            if (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                bwMessage.Write(ErrorCode1);
            else
                bwMessage.Write((short)ErrorCode1);
            WriteText(bwMessage, ErrorString, 978);
            bwMessage.Flush();

            // Rewinding lets the body be read from its start, not from the end where writing left
            // the stream.
            msMessage.Position = 0;
            Message objMessage = new Message();
            objMessage.BodyStream = msMessage;
            new MessageQueue(strQueuePath).Send(objMessage);
        }

        /// <summary>
        /// Copies up to intWidth ASCII bytes into a zeroed buffer, so "AB" at width 4 gives 41 42
        /// 00 00. Longer text is cut, null counts as empty, and characters outside ASCII become
        /// '?'.
        /// </summary>
        private static void WriteText(BinaryWriter bwMessage, string strValue, int intWidth)
        {
            byte[] bytField = new byte[intWidth];
            byte[] bytValue = Encoding.ASCII.GetBytes(strValue ?? string.Empty);
            Array.Copy(bytValue, bytField, Math.Min(bytValue.Length, intWidth));
            bwMessage.Write(bytField);
        }

        /// <summary>
        /// Each pair is five bytes, a one-byte flag then a four-byte quantity, and the quantity is
        /// written even when the flag is false.
        /// </summary>
        private static void WriteQty(BinaryWriter bwMessage, bool blnChanged, int intQty)
        {
            bwMessage.Write(blnChanged);
            bwMessage.Write(intQty);
        }

        #endregion
    }
}
