/*
 * Compares what a phone browser and a desktop browser get for the same user 1001, where only the
 * user-agent differs: the menu link, the exchange list and the grid's columns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace FT.Tests
{
    public class MobileTests
    {
        private const string Phone = "Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) AppleWebKit/605.1.15 Mobile/15E148";

        /// <summary>
        /// Returns the text of every option, in page order, across all select lists on the page.
        /// </summary>
        private static List<string> Options(string strHtml)
        {
            return Regex.Matches(strHtml, "<option[^>]*>([^<]*)</option>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void PhoneGetsPageMenuMobileColumnsAndLbsExchanges()
        {
            PageClient objPhone = PageClient.SignIn("1001", Phone);

            Assert.Matches("class=\"pageMenu\"><a href=\"[^\"]*CollateralModification.aspx\\?Product=NETNET\">Collateral Modification</a>", objPhone.Html);
            // BSE is missing from the phone's list, while the desktop list below keeps it.
            Assert.Equal(new[] { "Combined", "NSE", "MSE EQUITIES" }, Options(objPhone.Html));
            List<string> lstHeaders = StockViewTests.VisibleHeaders(objPhone.Html);
            Assert.Equal(new[] { "Scrip Name", "T. Avail", "T. Block", "T. Free" }, lstHeaders.Take(4));
            Assert.DoesNotContain("DP Avail", lstHeaders);

            PageClient objDesktop = PageClient.SignIn("1001");
            // On the desktop the pageMenu block holds no link; the lazy match stops at its first
            // closing div.
            Assert.DoesNotContain("<a href", Regex.Match(objDesktop.Html, "class=\"pageMenu\">.*?</div>", RegexOptions.Singleline).Value);
            Assert.Contains("BSE", Options(objDesktop.Html));
            Assert.Contains("Total Avail", StockViewTests.VisibleHeaders(objDesktop.Html));
        }
    }
}
