/*
 * Covers the collateral panel that selecting a scrip fills. Two tests post hidISIN with the SV
 * button and read the panel's cells through Row. The others call the page's Calculate methods
 * directly, on a CollateralModification made without its constructor. The expected panel numbers
 * follow the rules those direct tests check, such as value = (quantity − blocked) × price × (1 −
 * haircut / 100).
 */
using System.Runtime.Serialization;
using Xunit;

namespace FT.Tests
{
    public class SelectScripTests
    {
        [Fact]
        public void SelectingScripFillsCollateralPanel()
        {
            PageClient objPage = PageClient.SignIn("1001");
            objPage.PostBack(PageClient.PageUrl, "hidISIN", StockViewTests.INFY, "btnSV", "SV");

            Assert.Equal(StockViewTests.INFY, objPage.Input("txtISIN"));
            Assert.Equal("INFY", objPage.Input("txtScripName"));
            Assert.Equal("1500.00", objPage.Input("txtCollateralPrice"));
            // The Total column is the sum of the six exchange columns: 50 + 20 + 100 + 40 = 210.
            Assert.Equal(new[] { "50", "20", "100", "40", "0", "0", "210" }, Row(objPage, "AvQty"));
            Assert.Equal(new[] { "0", "0", "0", "10", "0", "0", "10" }, Row(objPage, "BlockQty"));
            Assert.Equal(new[] { "50", "20", "100", "40", "0", "0", "210" }, Row(objPage, "CollQty"));
            Assert.Equal(new[] { "0", "0", "0", "10", "0", "0", "10" }, Row(objPage, "CollBlockQty"));
            Assert.Equal(new[] { "10.00", "10.00", "20.00", "20.00", "20.00", "0", "NA" }, Row(objPage, "CollHairCut"));
            // Each value is (collateral − blocked) at 1500.00 less its haircut, e.g. DP 50 × 1500
            // × 0.9 = 67500 and BSE (40 − 10) × 1500 × 0.8 = 36000, and the total adds them to
            // 250500.
            Assert.Equal(new[] { "67500.00", "27000.00", "120000.00", "36000.00", "0.00", "0", "250500.00" }, Row(objPage, "CollValue"));
            // The NSE new quantity starts at the current NSE collateral, 100.
            Assert.Equal("100", objPage.Input("txtNSENewCollQty"));
            Assert.True(objPage.IsDisabled("txtMCXSXNewCollQty"));
            Assert.Equal("250500.00", objPage.Cell("tdTotalNewCollValue"));
            // Before any edit, the new collateral value equals the current one.
            Assert.Equal(objPage.Input("txtCollateralValue"), objPage.Input("txtNewCollateralValue"));

            objPage.PostBack(PageClient.PageUrl, "hidISIN", StockViewTests.TCS, "btnSV", "SV");
            Assert.Equal("TCS", objPage.Input("txtScripName"));
            Assert.Equal("3500.00", objPage.Input("txtCollateralPrice"));
            // Choosing TCS replaces the panel rather than adding to it; TCS holds 10 on MCXSX.
            Assert.Equal("10", objPage.Cell("tdMCXSXAvQty"));
        }

        [Fact]
        public void PanelTakesEachExchangeRowTheScripHas()
        {
            // only the NSE and COMBINED rows are bound: the other exchanges stay 0
            PageClient objPage = PageClient.SignIn("1001");
            objPage.PostBack(PageClient.PageUrl, "ddlExchange", "1", "btnSubmit", "Submit");
            objPage.PostBack(PageClient.PageUrl, "hidISIN", StockViewTests.INFY, "btnSV", "SV");
            // With the grid filtered to exchange 1, the total counts only DP, POOL and NSE: 50 +
            // 20 + 100 = 170.
            Assert.Equal(new[] { "50", "20", "100", "0", "0", "0", "170" }, Row(objPage, "AvQty"));

            // 1002 has DSE on and holds INFY there
            PageClient objDSE = PageClient.SignIn("1002");
            objDSE.PostBack(PageClient.PageUrl, "hidISIN", StockViewTests.INFY, "btnSV", "SV");
            Assert.Equal("4", objDSE.Cell("tdDSEAvQty"));
            // 4800.00 is 4 at 1500.00 less a 20% haircut.
            Assert.Equal("4800.00", objDSE.Cell("tdDSECollValue"));
            Assert.Equal("4", objDSE.Input("txtDSENewCollQty"));
            Assert.False(objDSE.IsDisabled("txtDSENewCollQty"));
        }

        /// <summary>
        /// The page, without its constructor: a Page made in this process takes over the configuration that the other tests read.
        /// </summary>
        private static CollateralModification NewPage()
        {
            // Fields keep their defaults (null, 0), so only methods that work from their arguments
            // alone can be called on this object.
            return (CollateralModification)FormatterServices.GetUninitializedObject(typeof(CollateralModification));
        }

        /// <summary>
        /// Reads the seven panel cells of one row, whose ids are td + column + row, such as
        /// tdNSECollQty; a missing cell gives null.
        /// </summary>
        private static string[] Row(PageClient objPage, string strRow)
        {
            string[] strCells = new string[7];
            string[] strColumns = { "DP", "POOL", "NSE", "BSE", "MCXSX", "DSE", "Total" };
            for (int i = 0; i < strColumns.Length; i++)
                strCells[i] = objPage.Cell("td" + strColumns[i] + strRow);
            return strCells;
        }

        [Fact]
        public void CollateralBlockedQtyFollowsBlockLogic()
        {
            CollateralModification objPage = NewPage();
            // logic 0: what the collateral takes beyond the free quantity (available - blocked)
            Assert.Equal("10", objPage.CalculateCollBlckQty("50", "40", "0", "0"));
            // Free is 40 − 10 = 30 and the collateral is 30, so nothing lies beyond the free
            // quantity and the result is 0.
            Assert.Equal("0", objPage.CalculateCollBlckQty("30", "40", "10", "0"));
            // logic 1: the blocked quantity, at most the collateral
            Assert.Equal("10", objPage.CalculateCollBlckQty("50", "40", "10", "1"));
            // A blocked 60 is cut to the collateral of 50.
            Assert.Equal("50", objPage.CalculateCollBlckQty("50", "40", "60", "1"));
        }

        [Fact]
        public void CollateralValueIsUnblockedQtyLessHaircutAtPrice()
        {
            CollateralModification objPage = NewPage();
            // (100 − 10) × 1500 × (1 − 20 / 100) = 108000.00.
            Assert.Equal("108000.00", objPage.CalculateCollValue("100", "10", "20", "1500"));
        }

        [Fact]
        public void ReceivableBlockedIsCappedAtAvailable()
        {
            CollateralModification objPage = NewPage();
            // Both cases give the smaller argument: 30 of 30 and 40, and 10 of 40 and 10.
            Assert.Equal("30", objPage.CalculateRecvBlock("30", "40"));
            Assert.Equal("10", objPage.CalculateRecvBlock("40", "10"));
        }

        [Fact]
        public void EmptyNewQuantityCountsAsZero()
        {
            CollateralModification objPage = NewPage();
            Assert.Equal("0", objPage.CalculateCollBlckQty("", "40", "10", "0"));
            // An empty quantity still gives a value formatted with two decimals.
            Assert.Equal("0.00", objPage.CalculateCollValue("", "0", "20", "1500"));
            // The empty boxes count as 0, leaving 5 + 10 = 15.
            Assert.Equal("15", objPage.CalculateNewCollTotalQty("", "5", "10", "", "", ""));
        }
    }
}
