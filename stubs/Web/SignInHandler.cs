// Stand-in for the sign-in service, which is not rebuilt here: SignIn.axd?UserId=... loads that user from the
// database's users table, fills its UserInfo from Web.config, keeps it in the session and opens the page.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.SessionState;
using FT;
using FT.TradingBL;
using Npgsql;

namespace FT.Stubs
{
    public class SignInHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string strOMConString = ConfigurationManager.ConnectionStrings["OMConString"].ConnectionString;
            DataTable dtUser = DataAccess.GetDataTable(strOMConString, "SELECT * FROM users WHERE user_id = @user_id",
                new NpgsqlParameter("user_id", context.Request.QueryString["UserId"] ?? string.Empty));
            if (dtUser.Rows.Count == 0)
            {
                context.Response.StatusCode = 403;
                context.Response.Write("Unknown user");
                return;
            }

            DataRow drUser = dtUser.Rows[0];
            User objUser = new User();
            objUser.UserId = Convert.ToString(drUser["user_id"]);
            objUser.GroupId = Convert.ToString(drUser["group_id"]);
            objUser.UserCode = Convert.ToString(drUser["user_code"]);
            objUser.GroupCode = Convert.ToString(drUser["group_code"]);
            objUser.ManagerVersion = Convert.ToString(drUser["manager_version"]);
            objUser.IsActive = Convert.ToBoolean(drUser["is_active"]);
            objUser.ExchangesAllowed = new Dictionary<string, string>
            {
                { ((int)eMktSegmentsIdx.NSE).ToString(), Convert.ToString(drUser["nse"]) },
                { ((int)eMktSegmentsIdx.BSE).ToString(), Convert.ToString(drUser["bse"]) },
                { ((int)eMktSegmentsIdx.MSE).ToString(), Convert.ToString(drUser["mse"]) },
                { ((int)eMktSegmentsIdx.DSE).ToString(), Convert.ToString(drUser["dse"]) }
            };

            UserInfo objInfo = new UserInfo();
            objInfo.OMConString = strOMConString;
            objInfo.OCProfileDBConString = ConfigurationManager.ConnectionStrings["OCProfileDBConString"].ConnectionString;
            objInfo.OFConString = ConfigurationManager.ConnectionStrings["OFConString"].ConnectionString;
            objInfo.WEBADMINConString = ConfigurationManager.ConnectionStrings["WEBADMINConString"].ConnectionString;
            objInfo.RMSMsmqpath = ConfigurationManager.AppSettings["RMSMsmqpath"];
            objInfo.PGMsmqpath = ConfigurationManager.AppSettings["PGMsmqpath"];
            objInfo.OMIP = ConfigurationManager.AppSettings["OMIP"];
            objUser.UserInfo = objInfo;

            context.Session[SessionManager.LOGGEDIN_USER] = objUser;
            context.Response.Redirect("~/CollateralModification.aspx?Product=NETNET", false);
        }
    }
}
