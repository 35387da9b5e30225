/*
 * Binds a DataTable to a GridView and passes row binding and the export and e-mail clicks on to
 * the hosting page through events. The export and e-mail methods take grid HTML already rendered
 * into a StringWriter. Paging rebinds the table kept from the last BindReportGrid call.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// The report grid: a GridView of a DataTable's columns, with export to Excel and e-mail.
/// </summary>
public partial class FTReportGridUC : UserControl
{
    #region Member Variables

    protected GridView gvReport;
    protected TextBox txtEmail;
    protected ImageButton imgExport;
    protected ImageButton imgEmail;

    /// <summary>
    /// Kept only in a field, so BindReportGrid must run in the same request before a page change,
    /// or the rebind gets null and shows no rows.
    /// </summary>
    private DataTable dtReport;

    /// <summary>
    /// Each event is raised only when the page has subscribed to it.
    /// </summary>
    public event EventHandler<GridViewRowEventArgs> gvRowEvent;
    public event EventHandler<ImageClickEventArgs> gvExportEvent;
    public event EventHandler<EventArgs> gvEmailEvent;

    public bool ExcelClick { get; set; }
    public string EmailSubject { get; set; }

    #endregion

    #region Properties

    public GridView ReportGrid
    {
        get { return gvReport; }
    }

    public bool GridPaging
    {
        get { return gvReport.AllowPaging; }
        set { gvReport.AllowPaging = value; }
    }

    /// <summary>
    /// Write-only, and the value is in pixels, so 2 gives a 2px border.
    /// </summary>
    public int BorderWidth
    {
        set { gvReport.BorderWidth = Unit.Pixel(value); }
    }

    #endregion

    #region Member Functions

    public void BindReportGrid(DataTable dtSource)
    {
        dtReport = dtSource;
        gvReport.DataSource = dtSource;
        gvReport.DataBind();
    }

    protected void gvReport_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (gvRowEvent != null)
            gvRowEvent(sender, e);
    }

    protected void gvReport_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The new index must be set before rebinding, or the old page shows.
        gvReport.PageIndex = e.NewPageIndex;
        BindReportGrid(dtReport);
    }

    protected void imgExport_Click(object sender, ImageClickEventArgs e)
    {
        if (gvExportEvent != null)
            gvExportEvent(sender, e);
    }

    protected void imgEmail_Click(object sender, ImageClickEventArgs e)
    {
        if (gvEmailEvent != null)
            gvEmailEvent(sender, e);
    }

    /// <summary>
    /// Sends the rendered grid to the browser as the Excel file name.xls.
    /// </summary>
    public void ExportReportGrid(StringWriter swGrid, DataTable dtSource, string strName)
    {
        // Clears buffered output so only the grid HTML goes out under the Excel type. Then it
        // suppresses further output and ends the request through CompleteRequest, which skips the
        // remaining pipeline steps without Response.End's thread abort.
        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Disposition", "attachment; filename=" + strName + ".xls");
        Response.Write(swGrid.ToString());
        Response.Flush();
        Response.SuppressContent = true;
        Context.ApplicationInstance.CompleteRequest();
    }

    /// <summary>
    /// Mails the rendered grid as HTML to the address typed beside the e-mail button; nothing is sent without one.
    /// </summary>
    public void EmailReportGrid(StringWriter swGrid, DataTable dtSource)
    {
        // An address of only spaces counts as none.
        if (txtEmail.Text.Trim().Length == 0)
            return;

        // The sender, delivery method and pickup folder come from Web.config's
        // system.net/mailSettings/smtp section.
        SmtpSection objSmtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
        using (MailMessage objMail = new MailMessage(objSmtp.From, txtEmail.Text.Trim()))
        {
            objMail.Subject = EmailSubject;
            objMail.Body = swGrid.ToString();
            objMail.IsBodyHtml = true;
            SmtpClient objClient = new SmtpClient();
            objClient.DeliveryMethod = objSmtp.DeliveryMethod;
            objClient.PickupDirectoryLocation = objSmtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
            objClient.Send(objMail);
        }
    }

    #endregion
}
