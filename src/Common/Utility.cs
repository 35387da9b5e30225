using System.Text.RegularExpressions;
using System.Web;

namespace FT
{
    public static class Utility
    {
        private static readonly Regex rgxMobile = new Regex("Mobile|Android|iPhone|iPad|iPod|BlackBerry|Opera Mini|IEMobile|Windows Phone", RegexOptions.IgnoreCase);

        /// <summary>
        /// True for a phone's or tablet's browser, read from the request's user agent.
        /// </summary>
        public static bool IsMobileDevice()
        {
            string strUserAgent = HttpContext.Current.Request.UserAgent;
            return !string.IsNullOrEmpty(strUserAgent) && rgxMobile.IsMatch(strUserAgent);
        }

        /// <summary>
        /// The link tag of the style sheet CSS/name.css.
        /// </summary>
        public static string IncludeCSS(string strName)
        {
            return "<link href=\"" + VirtualPathUtility.ToAbsolute("~/CSS/" + strName + ".css") + "\" rel=\"stylesheet\" type=\"text/css\" />";
        }
    }
}
