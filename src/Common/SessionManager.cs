using System.Web;
using FT.TradingBL;

namespace FT
{
    public static class SessionManager
    {
        public const string LOGGEDIN_USER = "LoggedinUser";

        /// <summary>
        /// The user kept in the session by the sign-in, null when nobody is signed in.
        /// </summary>
        public static User GetLoggedinUser
        {
            get
            {
                if (HttpContext.Current == null || HttpContext.Current.Session == null)
                    return null;
                return HttpContext.Current.Session[LOGGEDIN_USER] as User;
            }
        }
    }
}
