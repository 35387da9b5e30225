/*
 * Each PageClient is its own browser session against the server at BaseUrl. Its cookie container
 * keeps the session cookie that SignIn.axd ties to a user, and every request stores the response
 * and its body in Response and Html. PostBack rebuilds the form from the last Html, so a Get or
 * SignIn must come first, and Cell, Input and IsDisabled read that same Html. The assembly
 * attribute turns off xUnit's parallel runs, so tests that change the one server's data run one
 * after another.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FT.Tests
{
    /// <summary>
    /// A browser of the started page: keeps the session cookie and posts the page's form back as a browser would.
    /// </summary>
    public class PageClient
    {
        /// <summary>
        /// The site must already be running on this address; nothing here starts it.
        /// </summary>
        public const string BaseUrl = "http://127.0.0.1:8080/";
        public const string PageUrl = "CollateralModification.aspx?Product=NETNET";

        private readonly HttpClient objClient;
        public string Html { get; private set; }
        public HttpResponseMessage Response { get; private set; }

        /// <summary>
        /// The default user-agent is a desktop browser; MobileTests passes a phone one to get the
        /// mobile page.
        /// </summary>
        public PageClient(string strUserAgent = "Mozilla/5.0 (X11; Linux x86_64)")
        {
            objClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            objClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", strUserAgent);
        }

        /// <summary>
        /// The sign-in request's session cookie stays in the client, so every later request is made
        /// as that user.
        /// </summary>
        public static PageClient SignIn(string strUserId, string strUserAgent = "Mozilla/5.0 (X11; Linux x86_64)")
        {
            PageClient objPage = new PageClient(strUserAgent);
            objPage.Get("SignIn.axd?UserId=" + strUserId);
            return objPage;
        }

        public string Get(string strUrl)
        {
            // Blocks on the async call; the body is kept whatever the status code, so a 403 or an
            // error page also becomes Html.
            return Read(objClient.GetAsync(BaseUrl + strUrl).Result);
        }

        /// <summary>
        /// Posts the form back to its page: its hidden fields, enabled text boxes and selections, changed by strFields.
        /// </summary>
        public string PostBack(string strUrl, params string[] strFields)
        {
            Dictionary<string, string> dictForm = new Dictionary<string, string>();
            foreach (Match mtInput in Regex.Matches(Html, "<input[^>]*>"))
            {
                string strName = Attribute(mtInput.Value, "name");
                string strType = Attribute(mtInput.Value, "type");
                // Image and submit inputs are left out so that only a button named in strFields
                // counts as clicked; any tag containing the text disabled is dropped, as browsers
                // don't post disabled fields.
                if (strName != null && strType != "submit" && strType != "image" && !mtInput.Value.Contains("disabled"))
                    dictForm[strName] = Attribute(mtInput.Value, "value") ?? "";
            }
            foreach (Match mtSelect in Regex.Matches(Html, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
                dictForm[mtSelect.Groups[1].Value] = Regex.Match(mtSelect.Groups[2].Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
            for (int i = 0; i < strFields.Length; i += 2)
                dictForm[strFields[i]] = strFields[i + 1];
            return Read(objClient.PostAsync(BaseUrl + strUrl, new FormUrlEncodedContent(dictForm)).Result);
        }

        public string Cell(string strId)
        {
            // Returns the text up to the element's first inner tag, so a cell holding markup gives
            // empty; gives null when no element has this id.
            Match mtCell = Regex.Match(Html, "id=\"" + strId + "\"[^>]*>([^<]*)<");
            return mtCell.Success ? mtCell.Groups[1].Value : null;
        }

        public string Input(string strId)
        {
            Match mtInput = Regex.Match(Html, "<input[^>]*id=\"" + strId + "\"[^>]*>");
            // Null means no such input; an input without a value attribute gives empty.
            return mtInput.Success ? Attribute(mtInput.Value, "value") ?? "" : null;
        }

        public bool IsDisabled(string strId)
        {
            // An id that is not found gives false.
            return Regex.Match(Html, "<input[^>]*id=\"" + strId + "\"[^>]*>").Value.Contains("disabled=\"disabled\"");
        }

        private string Read(HttpResponseMessage objResponse)
        {
            Response = objResponse;
            Html = objResponse.Content.ReadAsStringAsync().Result;
            return Html;
        }

        private static string Attribute(string strTag, string strName)
        {
            // The leading whitespace stops a match inside a longer attribute name; only
            // double-quoted values are read, and entities are decoded back to the typed text.
            Match mtAttribute = Regex.Match(strTag, "\\s" + strName + "=\"([^\"]*)\"");
            return mtAttribute.Success ? WebUtility.HtmlDecode(mtAttribute.Groups[1].Value) : null;
        }
    }
}
