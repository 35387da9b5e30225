/*
 * Clicks the grid control's export and email image buttons by posting their .x and .y coordinates,
 * as a browser posts an image click, and checks what the server sends out. Export must answer with
 * an Excel file holding only the grid. Email must write one message into the configured pickup
 * folder, and only once an address is typed.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace FT.Tests
{
    public class ExportEmailTests
    {
        [Fact]
        public void ExportGivesExcelFileOfAllowedExchangeRows()
        {
            PageClient objPage = PageClient.SignIn("1001");
            objPage.PostBack(PageClient.PageUrl, "FTReportGridUC1$imgExport.x", "1", "FTReportGridUC1$imgExport.y", "1");

            Assert.Equal("application/vnd.ms-excel", objPage.Response.Content.Headers.ContentType.MediaType);
            Assert.Contains("filename=StockView.xls", objPage.Response.Content.Headers.GetValues("Content-Disposition").First());
            // No form tag means the response is the grid alone, not the whole page.
            Assert.DoesNotContain("<form", objPage.Html);

            string[] strRows = Regex.Matches(objPage.Html, "<tr.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToArray();
            int intColumns = StockViewTests.VisibleHeaders(objPage.Html).Count;
            // Skip(1) leaves out the header row; every data row must show as many visible cells as
            // there are visible headers.
            Assert.All(strRows.Skip(1), r => Assert.Equal(intColumns, StockViewTests.VisibleCells(r).Count));
            Assert.Contains("<td>NSE INFY EQ</td>", objPage.Html);
            Assert.Contains("<td>BSE TCS EQ</td>", objPage.Html);
            Assert.Contains("<td>MSE TCS EQ</td>", objPage.Html);
            // The COMBINED cell is matched from the closing bracket of its tag, so attributes on
            // that td don't stop the match.
            Assert.Contains(">COMBINED INFY EQ</td>", objPage.Html);
        }

        [Fact]
        public void EmailSendsGridToTypedAddressOnly()
        {
            string strFolder = ConfigurationManager.AppSettings["MailPickupFolder"];
            // A random address keeps this run's mail apart from others already in the folder.
            string strAddress = "dealer" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            // Counting files first lets the click without an address be checked as writing nothing
            // new.
            int intMails = Directory.GetFiles(strFolder).Length;
            PageClient objPage = PageClient.SignIn("1001");

            objPage.PostBack(PageClient.PageUrl, "FTReportGridUC1$imgEmail.x", "1", "FTReportGridUC1$imgEmail.y", "1");
            Assert.Equal(intMails, Directory.GetFiles(strFolder).Length);

            objPage.PostBack(PageClient.PageUrl, "FTReportGridUC1$txtEmail", strAddress, "FTReportGridUC1$imgEmail.x", "1", "FTReportGridUC1$imgEmail.y", "1");
            // Single fails if no mail, or more than one, names this address.
            string strMail = Directory.GetFiles(strFolder).Select(File.ReadAllText).Single(m => m.Contains("To: " + strAddress));
            Assert.Contains("Subject: Stock View", strMail);
            Assert.Contains("INFY EQ", strMail);
        }
    }
}
