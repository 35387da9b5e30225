/*
 * Checks the stock view grid that opens with the page: the exchange list, one COMBINED row per
 * scrip across its template columns, the Submit filters, Refresh and the Apply button's state. Its
 * helpers, which other test classes also use, read the grid out of the HTML. They skip tags styled
 * display:none to get visible headers and cells, and find a scrip's COMBINED row by the
 * GetFilteredStockView call in its tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace FT.Tests
{
    public class StockViewTests
    {
        /// <summary>
        /// ISINs of INFY and TCS, shared with the other test classes.
        /// </summary>
        public const string INFY = "INE009A01021";
        public const string TCS = "INE467B01029";

        /// <summary>
        /// The visible header texts of the grid, and the visible cells of a scrip's COMBINED row, in order.
        /// </summary>
        public static List<string> VisibleHeaders(string strHtml)
        {
            // Only header cells whose tag mentions gvReport count, which keeps other tables'
            // headers out; headers holding markup don't match [^<]* and are skipped.
            return Regex.Matches(strHtml, "<th[^>]*>([^<]*)</th>").Cast<Match>()
                .Where(m => !m.Value.Contains("display:none") && m.Value.Contains("gvReport")).Select(m => m.Groups[1].Value).ToList();
        }

        public static List<string> VisibleCells(string strRow)
        {
            // Cells holding nested markup don't match and are left out, like hidden ones.
            return Regex.Matches(strRow, "<td[^>]*>([^<]*)</td>").Cast<Match>()
                .Where(m => !m.Value.Contains("display:none")).Select(m => m.Groups[1].Value).ToList();
        }

        public static string CombinedRow(string strHtml, string strISIN)
        {
            // The quotes around the ISIN are HTML-encoded as &#39; in the row's script; with no
            // such row the result is empty, which the tests compare against.
            return Regex.Match(strHtml, "<tr[^>]*GetFilteredStockView\\(&#39;" + strISIN + "&#39;\\)[^>]*>(.*?)</tr>", RegexOptions.Singleline).Value;
        }

        [Fact]
        public void OpenShowsExchangesAndCombinedRowPerScripInTemplateColumns()
        {
            PageClient objPage = PageClient.SignIn("1001");

            Assert.Equal(new[] { "Combined", "NSE", "BSE", "MSE EQUITIES" },
                Regex.Matches(objPage.Html, "<option[^>]*>([^<]*)</option>").Cast<Match>().Select(m => m.Groups[1].Value));
            // Two COMBINED rows, one each for INFY and TCS.
            Assert.Equal(2, Regex.Matches(objPage.Html, "GetFilteredStockView\\(&#39;").Count);

            List<string> lstHeaders = VisibleHeaders(objPage.Html);
            Assert.Equal(new[] { "Scrip Name", "ISIN", "LTP", "DP Avail" }, lstHeaders.Take(4));
            Assert.DoesNotContain("Close Prc", lstHeaders);
            Assert.DoesNotContain("hidExch", lstHeaders);

            List<string> lstCells = VisibleCells(CombinedRow(objPage.Html, INFY));
            // A COMBINED row must line up with the headers cell for cell, which keeps the index
            // lookups below valid.
            Assert.Equal(lstHeaders.Count, lstCells.Count);
            Assert.Equal("INFY EQ", lstCells[0]);
            Assert.Equal("50", lstCells[lstHeaders.IndexOf("DP Avail")]);
            // 75000.00 is the 50 DP shares at INFY's 1500.00 price, before any haircut.
            Assert.Equal("75000.00", lstCells[lstHeaders.IndexOf("DP Value")]);
            Assert.Equal("10.00", lstCells[lstHeaders.IndexOf("DP Collateral HairCut %")]);
        }

        [Fact]
        public void SubmitFiltersByExchangeSymbolAndIsin()
        {
            PageClient objPage = PageClient.SignIn("1001");

            // Lower-case tcs must still find TCS, so the symbol filter is expected to ignore case.
            objPage.PostBack(PageClient.PageUrl, "ddlExchange", "1", "txtSymbol", "tcs", "btnSubmit", "Submit");
            Assert.NotEqual("", CombinedRow(objPage.Html, TCS));
            Assert.Equal("", CombinedRow(objPage.Html, INFY));

            // Going back to exchange 0 with the symbol cleared leaves the ISIN as the only filter.
            objPage.PostBack(PageClient.PageUrl, "ddlExchange", "0", "txtSymbol", "", "txtISINCode", INFY, "btnSubmit", "Submit");
            Assert.NotEqual("", CombinedRow(objPage.Html, INFY));
            Assert.Equal("", CombinedRow(objPage.Html, TCS));
        }

        [Fact]
        public void RefreshRebindsGridAndResetsPanel()
        {
            PageClient objPage = PageClient.SignIn("1001");
            objPage.PostBack(PageClient.PageUrl, "hidISIN", INFY, "btnSV", "SV");
            Assert.Equal("50", objPage.Cell("tdDPAvQty"));

            objPage.PostBack(PageClient.PageUrl, "btnRefresh", "Refresh");
            // Refresh empties the panel and hidISIN, while the grid rows come back.
            Assert.Equal("0", objPage.Cell("tdDPAvQty"));
            Assert.Equal("0", objPage.Cell("tdTotalCollValue"));
            Assert.Equal("", objPage.Input("hidISIN"));
            Assert.NotEqual("", CombinedRow(objPage.Html, INFY));
        }

        [Fact]
        public void InactiveUserHasApplyDisabledAndVisitorGetsNoGrid()
        {
            PageClient objInactive = PageClient.SignIn("1002");
            Assert.True(objInactive.IsDisabled("btnApply"));
            Assert.False(PageClient.SignIn("1001").IsDisabled("btnApply"));

            // A client that never signed in has no session user.
            PageClient objVisitor = new PageClient();
            objVisitor.Get(PageClient.PageUrl);
            // The page still renders with its Apply button, but without the grid.
            Assert.Contains("id=\"btnApply\"", objVisitor.Html);
            Assert.DoesNotContain("FTReportGridUC1_gvReport", objVisitor.Html);
        }
    }
}
