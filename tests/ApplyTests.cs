/*
 * Drives the collateral page's Apply button through PageClient and checks what reaches the order
 * server's queue. The first test applies new quantities in the browser, then reads back the panel
 * and the site's error log. The other two build CollateralQtyModification messages directly with
 * NewMessage and send them with SendDataToOMS: once into a temporary folder, to measure the bytes
 * written, and once into the configured PGMsmqpath queue, to see a served page change.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using FT.TradingBL;
using Xunit;

namespace FT.Tests
{
    public class ApplyTests
    {
        [Fact]
        public void ApplySendsNewCollateralQuantities()
        {
            PageClient objPage = PageClient.SignIn("1001");
            // Selecting TCS fills the panel, and its NSE new quantity starts at the current NSE
            // collateral, 100.
            objPage.PostBack(PageClient.PageUrl, "hidISIN", StockViewTests.TCS, "btnSV", "SV");
            Assert.Equal("100", objPage.Input("txtNSENewCollQty"));

            // The MCXSX box is posted empty, and the cells below expect DP and MCXSX at 0 and NSE
            // at the typed 60.
            objPage.PostBack(PageClient.PageUrl, "txtNSENewCollQty", "60", "txtDPNewCollQty", "0", "txtMCXSXNewCollQty", "", "btnApply", "Apply");

            Assert.Equal("0", objPage.Cell("tdDPCollQty"));
            Assert.Equal("60", objPage.Cell("tdNSECollQty"));
            Assert.Equal("0", objPage.Cell("tdBSECollQty"));
            Assert.Equal("0", objPage.Cell("tdMCXSXCollQty"));
            Assert.Equal("60", objPage.Cell("tdTotalCollQty"));
            // 168000.00 is 60 at TCS's 3500.00 price less a 20% haircut, the same arithmetic
            // CalculateCollValue is tested with.
            Assert.Equal("168000.00", objPage.Cell("tdNSECollValue"));
            Assert.Equal("60", objPage.Input("txtNSENewCollQty"));

            // without Product the signed-in user is the initiator, as with NETNET
            objPage.Get("CollateralModification.aspx");
            objPage.PostBack("CollateralModification.aspx", "ddlExchange", "0", "hidISIN", StockViewTests.TCS, "btnApply", "Apply");
            // The path goes up four levels from the test binaries' folder into src/App_Data, so it
            // depends on where the build puts them.
            string strLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/App_Data/ErrorLog.txt");
            // Last picks the newest ApplyClick entry, so lines left by earlier runs don't matter;
            // the two spaces before InitiatorID are part of the expected text.
            Assert.EndsWith("Initiator Code --> 9  InitiatorID --> 1001", File.ReadAllLines(strLog).Last(l => l.Contains("ApplyClick")));
        }

        /// <summary>
        /// Fills the fixed header fields of a quantity-modification message for INFY; the caller
        /// sets MsgLength and any quantities and change flags.
        /// </summary>
        private static CollateralQtyModification NewMessage(string strDealerId, string strManagerVersion, int intMsgLength)
        {
            CollateralQtyModification objColl = new CollateralQtyModification();
            objColl.MsgCode = 2601;
            objColl.MsgLength = intMsgLength;
            objColl.ManagerId = "127.0.0.1";
            objColl.DealerId = strDealerId;
            objColl.GroupId = "10";
            objColl.ISIN = StockViewTests.INFY;
            return objColl;
        }

        [Fact]
        public void MessageIsMsgLengthBytesForBothManagerKinds()
        {
            // A fresh folder under the temp path is passed as the queue path, so GetFiles sees
            // only this test's messages.
            string strQueue = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strQueue);
            try
            {
                NewMessage("1001", "9.1.0.5+", 1146).SendDataToOMS(strQueue, "9.1.0.5+");
                Assert.Equal(1146, new FileInfo(Directory.GetFiles(strQueue)[0]).Length);
                // Removing the first message leaves the second send as the only file, which is
                // read at index 0 below.
                File.Delete(Directory.GetFiles(strQueue)[0]);

                NewMessage("1001", "10.0.0.1", 1148).SendDataToOMS(strQueue, "10.0.0.1");
                byte[] bytMessage = File.ReadAllBytes(Directory.GetFiles(strQueue)[0]);
                Assert.Equal(1148, bytMessage.Length);
                Assert.Equal(1148, BitConverter.ToInt16(bytMessage, 20));
            }
            finally
            {
                // Deletes the folder and any message left in it, even when an assertion fails.
                Directory.Delete(strQueue, true);
            }
        }

        [Fact]
        public void OrderServerLeavesUnchangedQuantityAsItWas()
        {
            PageClient objPage = PageClient.SignIn("1002");
            objPage.PostBack(PageClient.PageUrl, "hidISIN", StockViewTests.INFY, "btnSV", "SV");
            Assert.Equal("5", objPage.Cell("tdDPCollQty"));
            Assert.Equal("10", objPage.Cell("tdNSECollQty"));

            CollateralQtyModification objColl = NewMessage("1002", "10.0.0.1", 1148);
            objColl.IsNSECollChange = true;
            objColl.NSENewCollQty = 7;
            objColl.DPNewCollQty = 0;
            // Only NSE's change flag is set, so the test expects the order server to apply 7 there
            // and leave DP at 5, although DPNewCollQty is 0.
            objColl.SendDataToOMS(ConfigurationManager.AppSettings["PGMsmqpath"], "10.0.0.1");
            // The reading below depends on the order server having taken the message and updated
            // the holding within 1.5 seconds.
            Thread.Sleep(1500);

            objPage.PostBack(PageClient.PageUrl, "hidISIN", StockViewTests.INFY, "btnSV", "SV");
            Assert.Equal("7", objPage.Cell("tdNSECollQty"));
            Assert.Equal("5", objPage.Cell("tdDPCollQty"));
        }
    }
}
