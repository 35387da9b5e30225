using System.Web.UI;

namespace FT
{
    public class BasePage : Page
    {
        /// <summary>
        /// True when the signed-in user's status is not active.
        /// </summary>
        protected bool IsInactiveUser
        {
            get
            {
                return SessionManager.GetLoggedinUser == null || !SessionManager.GetLoggedinUser.IsActive;
            }
        }
    }
}
