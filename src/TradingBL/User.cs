/*
 * Plain data holders. User is the object SessionManager reads from the session, and BasePage
 * checks its IsActive. UserInfo carries that user's connection strings, queue paths and order
 * server IP.
 */
using System.Collections.Generic;

namespace FT.TradingBL
{
    public class User
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string UserCode { get; set; }
        public string GroupCode { get; set; }
        public string ManagerVersion { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// "ON" or "OFF" for each exchange, keyed by (int)eMktSegmentsIdx as a string.
        /// </summary>
        public Dictionary<string, string> ExchangesAllowed { get; set; }

        public UserInfo UserInfo { get; set; }
    }

    public class UserInfo
    {
        public string OMConString { get; set; }
        public string OCProfileDBConString { get; set; }
        public string OFConString { get; set; }
        public string WEBADMINConString { get; set; }
        public string RMSMsmqpath { get; set; }
        public string PGMsmqpath { get; set; }
        /// <summary>
        /// The key that GetPGDealerID looks up in pg_dealers.
        /// </summary>
        public string OMIP { get; set; }
    }
}
