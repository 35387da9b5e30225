/*
 * Checks that a page opened with another Product and full user query parameters is shown only when
 * Key matches the signed-in session's key; a wrong or empty key gives the message and no grid.
 */
using Xunit;

namespace FT.Tests
{
    public class KeyTests
    {
        /// <summary>
        /// Everything but the key is fixed, so the three requests differ only in what follows Key=.
        /// </summary>
        private const string KeyUrl = "CollateralModification.aspx?Product=OTHER&UserId=1001&GroupId=10&DealerCode=DEALER1&GroupCode=GRP1&InitiatorCode=4&InitiatorId=ADM7&Key=";

        [Fact]
        public void PageFromAnotherProductNeedsTheSessionKey()
        {
            PageClient objPage = PageClient.SignIn("1001");

            objPage.Get(KeyUrl + "K7Q2-1001-SESSION");
            Assert.Equal("", objPage.Cell("lblMessage"));
            Assert.NotEqual("", StockViewTests.CombinedRow(objPage.Html, StockViewTests.INFY));

            objPage.Get(KeyUrl + "K7Q2-1001-WRONG");
            Assert.Equal("Key passed is incorrect or blank", objPage.Cell("lblMessage"));
            Assert.DoesNotContain("FTReportGridUC1_gvReport", objPage.Html);

            objPage.Get(KeyUrl);
            Assert.Equal("Key passed is incorrect or blank", objPage.Cell("lblMessage"));
        }
    }
}
