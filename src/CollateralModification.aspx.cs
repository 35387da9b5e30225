/*
 * Runs a holdings page that shows the logged-in user's stock view in a report grid and lets the
 * user review and change collateral quantities for one ISIN across DP, POOL and each exchange
 * segment. BindStockView fetches fresh data and builds the column template, and the grid is bound
 * to the result. The row handler then labels, formats, hides and sums columns, and the footer
 * writes the summed security collateral into hidCollateralValue. PopulateScripDetails slices the
 * copy kept in dtCollateralQty by segment and ISIN, and FillSummaryValues turns those rows into
 * current and proposed blocked quantities and values through the Calculate helpers. btnApply_Click
 * sends the edited quantities and rebinds; every step relies on the grid having been bound earlier
 * in the same request, because page fields last only one request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Web.UI.WebControls.WebParts;
using FT.TradingBL;
using FT.GenericBL;
using FT;

public partial class CollateralModification : FT.BasePage
{

    #region Member Variables

    /// <summary>
    /// Holds the markup Utility.IncludeCSS returns for the Grid style; it is protected so the .aspx
    /// markup class, which derives from this one, can read it. Page_Load sets it on every request.
    /// </summary>
    protected string strCSS = string.Empty;
    /// <summary>
    /// Maps each grid column id to its header label: the template's assigned ids first, then the
    /// fallback keys CreateColumnHash adds. GetColumnName reads it when the header row binds, so it
    /// must be filled in the same request before the grid is bound.
    /// </summary>
    Hashtable htColumnMap = new Hashtable();

    /// <summary>
    /// Header labels for columns the page carries but does not show. The row handler compares each
    /// header cell's text against these names and sets display:none on the matching header, data
    /// and footer cells, so changing one of these strings without changing those comparisons makes
    /// the column visible.
    /// </summary>
    string strHidExchange = "hidExch";
    string strHidSeries = "hidSeries";
    string strHidSymbol = "hidSymbol";
    string strHidToken = "hidToken";
    string strHidISIN = "hidISIN";
    string strHidLTP = "hidLTP";
    string strHidDPAvail = "hidDPAvail";
    string strHidDPBlock = "hidDPBlock";
    string strHidDPFree = "hidDPFree";
    string strHidDPValue = "hidDPValue";
    string strHidRecvAvail = "hidRecvAvail";
    string strHidRecvBlock = "hidRecvBlock";
    string strHidRecvFree = "hidRecvFree";
    string strHidRecvValue = "hidRecvValue";
    string strHidTodayAvail = "hidTodayAvail";
    string strHidTodayBlock = "hidTodayBlock";
    string strHidTodayFree = "hidTodayFree";
    string strHidTodayValue = "hidTodayValue";
    string strHidTotalAvail = "hidTotalAvail";
    string strHidTotalBlock = "hidTotalBlock";
    string strHidTotalFree = "hidTotalFree";
    string strHidTotalValue = "hidTotalValue";
    string strHidDPCollateralQty = "hidCollateralQty";
    string strHidColltarealPrice = "hidCollateralPrice";
    string strHidDPCollateralHairCutPerc = "hidDPCollateralHairCutPerc";
    string strHidSecurityCollateral = "hidSecurityCollateral";
    string strHidCreditForSale = "hidCreditForSale";
    string strHidSARCollateralQty = "hidSARCollateralQty";
    string strHidSARSecurityCollateral = "hidSARSecurityCollateral";
    string strHidTotalSecCollateral = "hidTotalSecCollateral";

    string strHidAvPool = "hidAvPool";
    string strHidBlPool = "hidBlPool";
    string strHidFreePool = "hidFreePool";
    string strHidValuePool = "hidValuePool";
    string strHidPoolCollateralQty = "hidPoolCollateralQty";
    string strHidPoolSecurityCollateral = "hidPoolSecurityCollateral";
    string strHidPoolCollHairCutPerc = "hidPoolCollHairCutPerc";
    string strHidSARCollHairCutPerc = "hidSARCollHairCutPerc";
    string strHidCFSHairCutPerc = "hidCFSHairCutPerc";
    string strHidShortSellQty = "hidShortSellQty";
    string strHidPoolSARHolding = "hidPoolSARHolding";
    string strHidTotalCollateralQty = "hidTotalCollateralQty";
    /// <summary>
    /// Unlike the labels above, the four labels from here on are not among those the row handler
    /// compares, so a column that falls back to one of them stays visible.
    /// </summary>
    string strHidBuyAveragePrice = "hidBuyAveragePrice";
    string strHidIndicator = "hidIndicator";
    string strHidCurrentValue = "hidCurrentValue";
    string strHidMTMValue = "hidMTMValue";

    /// <summary>
    /// Cell positions of known columns in the current grid, found by matching header cell IDs (or,
    /// for the sell-off columns, header text); -1 means not yet seen or absent. They are set only
    /// when the header row binds, so data-row code that indexes with them depends on the header
    /// having been handled first, and indexing a cell collection with -1 throws inside the
    /// surrounding try.
    /// </summary>
    int colMktSegIdx = -1, colScripNameIdx = -1, colISINIdx = -1, colClosePrIdx = -1, colDPAvailIdx = -1, colDPBlockIdx = -1, colDPFreeIdx = -1, colDPValueIdx = -1, colRecvAvailIdx = -1, colRecvBlockIdx = -1, colRecvFreeIdx = -1, colRecvValueIdx = -1, colTodayAvailIdx = -1, colTodayBlockIdx = -1, colTodayFreeIdx = -1, colTodayValueIdx = -1, colTotalAvailIdx = -1, colTotalBlockIdx = -1, colTotalFreeIdx = -1, colTotalValueIdx = -1, colDPCollateralQtyIdx = -1, colCollateralPriceIdx = -1, colDPCollteralHairCutPercIdx = -1, colSecurityCollteralIdx = -1, colCrediForSaleidx = -1, colSARCollateralQty = -1, colSARSecurityCollateralIdx = -1, colTotalSecurityCollateralIdx = -1, colTokenIdx = -1, colSymbolIdx = -1, colSeriesIdx = -1, colSellOfTodayIdx = -1, colSellOfReceivablesIdx = -1, colSellOfDematIdx = -1, colSellOfPOOLIdx = -1, colAvPool = -1, colBlPool = -1, colFreePool = -1, colValuePool = -1, colPoolCollateralQty = -1, colPoolSecurityCollateral = -1, colPoolCollHairCutPerc = -1, colSARCollHairCutPerc = -1, colCFSHairCutPerc = -1, colShortSellQty = -1, colPoolSARHolding = -1, colTotalCollateralQty = -1;

    /// <summary>
    /// Pipe-separated column ids and labels that GetTemplateTable grows by appending each required
    /// column the template lacks, always one id and one label at a time.
    /// </summary>
    private string strAssignedCol = string.Empty;
    private string strAssignedColName = string.Empty;

    /// <summary>
    /// Logged-in user for this request; several methods reload it from SessionManager when it is
    /// null, because the field does not carry over between requests.
    /// </summary>
    private FT.TradingBL.User objUser;
    private int intExchange;
    /// <summary>
    /// Initiator id and code recorded with a modification; GetInitiatorValues sets them on every
    /// load and btnApply_Click copies them into the outgoing message.
    /// </summary>
    public string strInitiatorID = "";
    public string strInitiatorCode = "";
    /// <summary>
    /// Full copy of the stock view fetched in this request, taken before any row filter;
    /// PopulateScripDetails slices it by segment and ISIN. It stays null unless BindStockView
    /// succeeded earlier in the same request.
    /// </summary>
    private DataTable dtCollateralQty;
    /// <summary>
    /// Values read from the query string by GetCollateralQtyModification; strKey must equal the
    /// session id computed from strUserId and strGroupId for Page_Load to bind the grid.
    /// </summary>
    protected string strUserId = string.Empty;
    protected string strGroupId = string.Empty;
    protected string strDealerCode = string.Empty;
    protected string strGroupCode = string.Empty;
    protected string strKey = string.Empty;

    /// <summary>
    /// Set from Utility.IsMobileDevice on each load; it switches column labels, the set of hidden
    /// columns, the scrip cell's content and the exchange list rules.
    /// </summary>
    protected bool IsMobileRequest;
    /// <summary>
    /// Header row of the grid being bound. Data and footer rows find a column's identity through
    /// grdRow.Cells[i].ID and its text, so they depend on the header having been handled first in
    /// the same bind.
    /// </summary>
    private GridViewRow grdRow;
    /// <summary>
    /// True when the exchange drop-down's selected value is 0, the Combined entry; the row handler
    /// then adds only rows whose segment cell reads COMBINED to the totals, otherwise it adds every
    /// data row.
    /// </summary>
    private bool isCombined;

    /// <summary>
    /// Running totals built by the row handler as data rows bind. They start at zero with each page
    /// instance and only dbTotalSecurityCollateral is reset before a rebind (in btnApply_Click), so
    /// binding twice in one request adds the second pass to the first for the rest.
    /// </summary>
    private int iTodayFree;
    private int iRecvFree;
    private int iFreeWithPOOL;
    private int iDPFree;
    private int iDPAvail;
    private int iDPBlock;
    private double dbDPValue;
    private int iRecvAvail;
    private int iRecvBlock;
    private double dbRecvValue;
    private int iTodayAvail;
    private int iTodayBlock;
    private double dbTodayValue;
    private double dbCFSHaircutPer;
    private int iTotalAvail;
    private int iTotalBlock;
    private int iTotalFree;
    private double dbTotalValue;
    private int iDPCollateralQty;
    private double dbDPSecurityCollateral;
    private double dbCreditForSale;
    private int iSARCollateralQty;
    private double dbSARSecurityCollateral;
    private double dbTotalSecurityCollateral;
    private int iAvailableWithPool;
    private int iBlockedWithPool;
    private double dbValueWithPool;
    private int iPoolCollateralQty;
    private int iShortSellQty;
    private double dbPoolSARHolding;
    private double dbTotalCollateralQty;

    #endregion

    #region Member Functions
    #region Events

    /// <summary>
    /// Runs on every request once a logged-in user exists: wires the grid control's events, sets
    /// device flags and styles, fills the exchange list on first load, and binds the grid when a
    /// Product value is present. Click handlers run after this, so btnSV_Click and btnApply_Click
    /// see the dtCollateralQty and hidCollateralValue that this bind produced.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Without a logged-in user the whole body is skipped, so nothing is wired or bound.
            // The grid events are subscribed on every request, postbacks included, because
            // subscriptions made in code do not survive to the next request.
            if (SessionManager.GetLoggedinUser != null)
            {

                //Bind events here events name can be changed.
                FTReportGridUC1.gvRowEvent += new EventHandler<GridViewRowEventArgs>(FTReportGridUC1_gvRowEvent);
                FTReportGridUC1.gvExportEvent += new EventHandler<ImageClickEventArgs>(FTReportGridUC1_gvExportEvent);
                FTReportGridUC1.gvEmailEvent += new EventHandler<EventArgs>(FTReportGridUC1_gvEmailEvent);

                // The device flag must be set before BindExchList and before the grid binds, since
                // both branch on it; mobile requests also get the Reports page menu through PUC1.
                IsMobileRequest = Utility.IsMobileDevice();
                strCSS = Utility.IncludeCSS("Grid");

                if (IsMobileRequest)
                    PUC1.CreatePageMenu("Reports");

                // The exchange list is filled only on first load; postbacks rely on the drop-down
                // keeping its items and selection across requests.
                if (!Page.IsPostBack)
                {
                    objUser = SessionManager.GetLoggedinUser;
                    BindExchList();
                    // When IsInactiveUser is true the Apply button is disabled, so no modification
                    // can be submitted from this page.
                    if (IsInactiveUser)
                    {
                        btnApply.Enabled = false;
                    }
                }
                // Clears any message left from the previous request before the key check below can
                // set a new one.
                lblMessage.Text = "";

                // Only a Product query value triggers binding on load; without one the grid stays
                // unbound and only the initiator values are set, which leaves dtCollateralQty null
                // for the rest of the request.
                if ((Request.QueryString.Count > 0) && (Request["Product"] != null))
                {
                    // Product comparison is case-insensitive through ToUpper; a NETNET product
                    // binds with no key check, using the session's logged-in user.
                    if (Request["Product"].ToUpper() == "NETNET")
                    {
                        FTReportGridUC1.BindReportGrid(BindStockView());
                        GetInitiatorValues();
                    }
                    else
                    {
                        // Any other product must carry UserId, GroupId and Key in the query
                        // string. The key is compared with FT.iNetNet.CommonMethods.GetSessionId
                        // for that user and group, and a blank or different key ends the request
                        // here with a message and no grid.
                        GetCollateralQtyModification();
                        if (string.IsNullOrEmpty(strKey) || FT.iNetNet.CommonMethods.GetSessionId(strUserId, strGroupId, 0) != strKey)
                        {
                            lblMessage.Text = "Key passed is incorrect or blank";
                            return;
                        }
                        FTReportGridUC1.BindReportGrid(BindStockView());
                        GetInitiatorValues();
                    }
                }
                else
                {
                    GetInitiatorValues();
                }
             }
        }
        catch (Exception ex)
        {
            // Errors anywhere in the load are logged under the StockView page name and swallowed,
            // so the page renders whatever state had been reached.
            ErrorLog.WriteLog("StockView.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }



    /// <summary>
    /// Copies the caller-supplied identifiers from the query string into fields, also storing
    /// UserId in session under UserID. Convert.ToString on a missing parameter returns null, which
    /// the IsNullOrEmpty key check in Page_Load covers.
    /// </summary>
    private void GetCollateralQtyModification()
    {
        try
        {

            strUserId = Convert.ToString(Request.QueryString["UserId"]);
            Session["UserID"] = strUserId;
            strGroupId = Convert.ToString(Request.QueryString["GroupId"]);
            strDealerCode = Convert.ToString(Request.QueryString["DealerCode"]);
            strGroupCode = Convert.ToString(Request.QueryString["GroupCode"]);
            strKey = Convert.ToString(Request.QueryString["Key"]);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralModification.aspx", "GetCollateralQtyModification", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// This event binds the required data to the Stock View grid.
    /// </summary>
    /// <returns>returns the datatable</returns>
    private DataTable BindStockView()
    {
        // Returns null when the reports request does not answer Y or any step throws; every caller
        // passes the result straight to BindReportGrid.
        DataTable dataSource = null;
        try
        {
            objUser = SessionManager.GetLoggedinUser;
            // Selected value 0 is the Combined entry BindExchList always adds first; a non-numeric
            // value throws into the catch below.
            intExchange = Convert.ToInt32(ddlExchange.SelectedValue);

            DataTable dt4Templ = null;
            // Data is fetched only after GenerateRMSQSRequest returns Y for the StockView page.
            // Any other answer skips the template and fetch, so dataSource stays null, the
            // DefaultView access below throws into the catch, and the method returns null.
            if (Reports.GenerateRMSQSRequest(objUser.UserInfo.OMConString, objUser.UserId, objUser.GroupId,
                    objUser.UserCode, objUser.GroupCode, (int)RMSQSPages.StockView,
                    objUser.UserInfo.RMSMsmqpath, objUser.ManagerVersion, string.Empty) == "Y")
            {


                // CreateColumnHash must fill htColumnMap here, before the grid binds, because the
                // header handler's GetColumnName reads it.
                Template objTemplate = new Template(objUser.UserInfo.OCProfileDBConString, objUser.UserCode, 5, false, false);
                CreateColumnHash(objTemplate);
                dt4Templ = GetTemplateTable(objTemplate);
                // Symbol and ISIN search text are trimmed and upper-cased before being passed as
                // filters, and dt4Templ, built from the template, is passed as the column layout.
                dataSource = Reports.GetStockView(objUser.UserInfo.OMConString, objUser.UserId, objUser.GroupId, intExchange, txtSymbol.Value.Trim().ToUpper(), txtISINCode.Value.Trim().ToUpper(), dt4Templ, objUser.ManagerVersion, objUser.UserInfo.OFConString, 1, "", "");
                // The copy is taken before the row filter below, so dtCollateralQty keeps every
                // segment's rows for PopulateScripDetails to filter by ISIN.
                dtCollateralQty = dataSource.Copy();
            }


            DataView dv = dataSource.DefaultView;

            // The filter is set on the table's DefaultView and leaves the rows of dataSource
            // itself, and of dtCollateralQty, unchanged.
            String filterclause = "[1] in ('COMBINED')";
            dv.RowFilter = filterclause;
            // isCombined is set here, before the caller binds the returned table, because the row
            // handler reads it for every data row.
            if (intExchange == 0)
            {
                isCombined = true;
            }
            else
            {
                isCombined = false;
            }
        }


        catch (Exception ex)
        {
            ErrorLog.WriteLog("StockView.aspx", "BindStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return dataSource;
    }

    /// <summary>
    /// Rebinds the grid with the currently selected exchange and the symbol and ISIN search boxes.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        FTReportGridUC1.BindReportGrid(BindStockView());
    }

    /// <summary>
    /// Leaves for the NetNet menu page; Response.Redirect ends the current response.
    /// </summary>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        Response.Redirect("~/LBS/NetNetM.aspx?MenuId=506&Page=General");
    }

    /// <summary>
    /// Blocks the request thread for a second, rebinds, then clears the collateral panel and
    /// hidISIN so no scrip stays selected.
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        System.Threading.Thread.Sleep(1000);
        FTReportGridUC1.BindReportGrid(BindStockView());
        ResetValues();
    }
    /// <summary>
    /// Handles each grid row as it binds. The header pass turns column ids into labels and records
    /// column positions; data rows get number formatting, click behaviour and running totals; the
    /// footer publishes the collateral total. Hidden columns are chosen by header text in all three
    /// passes, so labels and the strHid names must stay in step.
    /// </summary>
    private void FTReportGridUC1_gvRowEvent(object sender, GridViewRowEventArgs e)
    {
        try
        {
            string strColor = string.Empty;

            if (e.Row.RowType == DataControlRowType.Header)
            {
                // grdRow is captured before AssignColumnNames, which works on it, and is kept for
                // the data and footer rows that follow.
                grdRow = e.Row;
                AssignColumnNames();

                // Positions are found by cell ID, which AssignColumnNames has just set to the
                // column id; the four sell-off columns are matched by header text instead, which
                // htColumnMap maps to the key itself.
                for (int colIdx = 0; colIdx < grdRow.Cells.Count; colIdx++)
                {
                    // MKTSEG, SYMBOL, CLOSINGPRICE, TOKEN and SERIES are eGENTOKEN values compared
                    // as strings; the remaining ids are literal template ids.
                    if (grdRow.Cells[colIdx].ID == ((int)eGENTOKEN.MKTSEG).ToString()) colMktSegIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5001") colScripNameIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == ((int)eGENTOKEN.SYMBOL).ToString()) colSymbolIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == ((int)eGENTOKEN.CLOSINGPRICE).ToString()) colClosePrIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5003") colDPAvailIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5004") colDPBlockIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5005") colDPFreeIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5006") colDPValueIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5007") colRecvAvailIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5008") colRecvBlockIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5009") colRecvFreeIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5010") colRecvValueIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5011") colTodayAvailIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5012") colTodayBlockIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5013") colTodayFreeIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5014") colTodayValueIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5015") colTotalAvailIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5016") colTotalBlockIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5017") colTotalFreeIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5018") colTotalValueIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5019") colDPCollateralQtyIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5020") colCollateralPriceIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5021") colDPCollteralHairCutPercIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5022") colSecurityCollteralIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5023") colCrediForSaleidx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5024") colSARCollateralQty = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5025") colSARSecurityCollateralIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5026") colTotalSecurityCollateralIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == ((int)eGENTOKEN.TOKEN).ToString()) colTokenIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == ((int)eGENTOKEN.SERIES).ToString()) colSeriesIdx = colIdx;

                    if (grdRow.Cells[colIdx].Text == "nSellOfToday") colSellOfTodayIdx = colIdx;

                    if (grdRow.Cells[colIdx].Text == "nSellOfReceivables") colSellOfReceivablesIdx = colIdx;

                    if (grdRow.Cells[colIdx].Text == "nSellOfDemat") colSellOfDematIdx = colIdx;

                    if (grdRow.Cells[colIdx].Text == "nSellOfPOOL") colSellOfPOOLIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5002") colISINIdx = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5030") colAvPool = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5031") colBlPool = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5032") colFreePool = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5033") colValuePool = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5034") colPoolCollateralQty = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5035") colPoolSecurityCollateral = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5036") colPoolCollHairCutPerc = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5037") colSARCollHairCutPerc = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5038") colCFSHairCutPerc = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5039") colShortSellQty = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5041") colPoolSARHolding = colIdx;

                    if (grdRow.Cells[colIdx].ID == "5042") colTotalCollateralQty = colIdx;

                    // On desktop every header cell is kept on one line and only the
                    // strHid-labelled columns, the sell-off columns and Close Prc are hidden.
                    if (IsMobileRequest == false)
                    {
                        grdRow.Cells[colIdx].Style.Add("white-space", "nowrap");
                        if (grdRow.Cells[colIdx].Text == strHidExchange || grdRow.Cells[colIdx].Text == "nSellOfToday" || grdRow.Cells[colIdx].Text == "nSellOfReceivables" || grdRow.Cells[colIdx].Text == "nSellOfDemat" || grdRow.Cells[colIdx].Text == "nSellOfPOOL" || grdRow.Cells[colIdx].Text == strHidToken || grdRow.Cells[colIdx].Text == strHidSeries || grdRow.Cells[colIdx].Text == strHidSymbol || grdRow.Cells[colIdx].Text == strHidISIN || grdRow.Cells[colIdx].Text == strHidLTP || grdRow.Cells[colIdx].Text == strHidDPAvail || grdRow.Cells[colIdx].Text == strHidDPBlock || grdRow.Cells[colIdx].Text == strHidDPFree || grdRow.Cells[colIdx].Text == strHidDPValue || grdRow.Cells[colIdx].Text == strHidRecvAvail || grdRow.Cells[colIdx].Text == strHidRecvBlock || grdRow.Cells[colIdx].Text == strHidRecvFree || grdRow.Cells[colIdx].Text == strHidRecvValue || grdRow.Cells[colIdx].Text == strHidTodayAvail || grdRow.Cells[colIdx].Text == strHidTodayBlock || grdRow.Cells[colIdx].Text == strHidTodayFree || grdRow.Cells[colIdx].Text == strHidTodayValue || grdRow.Cells[colIdx].Text == strHidTotalAvail || grdRow.Cells[colIdx].Text == strHidTotalBlock || grdRow.Cells[colIdx].Text == strHidTotalFree || grdRow.Cells[colIdx].Text == strHidTotalValue || grdRow.Cells[colIdx].Text == strHidDPCollateralQty || grdRow.Cells[colIdx].Text == strHidColltarealPrice || grdRow.Cells[colIdx].Text == strHidDPCollateralHairCutPerc || grdRow.Cells[colIdx].Text == strHidSecurityCollateral || grdRow.Cells[colIdx].Text == strHidCreditForSale || grdRow.Cells[colIdx].Text == strHidSARCollateralQty || grdRow.Cells[colIdx].Text == strHidSARSecurityCollateral || grdRow.Cells[colIdx].Text == strHidTotalSecCollateral || grdRow.Cells[colIdx].Text == strHidAvPool || grdRow.Cells[colIdx].Text == strHidBlPool || grdRow.Cells[colIdx].Text == strHidFreePool || grdRow.Cells[colIdx].Text == strHidValuePool || grdRow.Cells[colIdx].Text == strHidPoolCollateralQty || grdRow.Cells[colIdx].Text == strHidPoolSecurityCollateral || grdRow.Cells[colIdx].Text == strHidPoolCollHairCutPerc || grdRow.Cells[colIdx].Text == strHidSARCollHairCutPerc || grdRow.Cells[colIdx].Text == strHidCFSHairCutPerc || grdRow.Cells[colIdx].Text == strHidShortSellQty || grdRow.Cells[colIdx].Text == "Close Prc" || grdRow.Cells[colIdx].Text == strHidPoolSARHolding || grdRow.Cells[colIdx].Text == strHidTotalCollateralQty)
                            e.Row.Cells[colIdx].Style.Add("display", "none");
                    }
                    else
                    {
                        // On mobile the visible labels of most quantity and value columns are
                        // hidden as well; the three total quantity columns are not listed, and
                        // GetColumnName gives them short labels, so they remain visible alongside
                        // the scrip name.
                        if (grdRow.Cells[colIdx].Text == strHidExchange || grdRow.Cells[colIdx].Text == "nSellOfToday" || grdRow.Cells[colIdx].Text == "nSellOfReceivables" || grdRow.Cells[colIdx].Text == "nSellOfDemat" || grdRow.Cells[colIdx].Text == "nSellOfPOOL" || grdRow.Cells[colIdx].Text == strHidToken || grdRow.Cells[colIdx].Text == strHidSeries || grdRow.Cells[colIdx].Text == strHidSymbol || grdRow.Cells[colIdx].Text == strHidISIN || grdRow.Cells[colIdx].Text == "ISIN" || grdRow.Cells[colIdx].Text == strHidLTP || grdRow.Cells[colIdx].Text == "LTP" || grdRow.Cells[colIdx].Text == strHidDPAvail || grdRow.Cells[colIdx].Text == "DP Avail" || grdRow.Cells[colIdx].Text == strHidDPBlock || grdRow.Cells[colIdx].Text == "DP Block" || grdRow.Cells[colIdx].Text == strHidDPFree || grdRow.Cells[colIdx].Text == "DP Free" || grdRow.Cells[colIdx].Text == strHidDPValue || grdRow.Cells[colIdx].Text == "DP Value" || grdRow.Cells[colIdx].Text == strHidRecvAvail || grdRow.Cells[colIdx].Text == "Recv Avail" || grdRow.Cells[colIdx].Text == strHidRecvBlock || grdRow.Cells[colIdx].Text == "Recv Block" || grdRow.Cells[colIdx].Text == strHidRecvFree || grdRow.Cells[colIdx].Text == "Recv Free" || grdRow.Cells[colIdx].Text == strHidRecvValue || grdRow.Cells[colIdx].Text == "Recv Value" || grdRow.Cells[colIdx].Text == strHidTodayAvail || grdRow.Cells[colIdx].Text == "Today Avail" || grdRow.Cells[colIdx].Text == strHidTodayBlock || grdRow.Cells[colIdx].Text == "Today Block" || grdRow.Cells[colIdx].Text == strHidTodayFree || grdRow.Cells[colIdx].Text == "Today Free" || grdRow.Cells[colIdx].Text == strHidTodayValue || grdRow.Cells[colIdx].Text == "Today Value" || grdRow.Cells[colIdx].Text == "Close Prc" || grdRow.Cells[colIdx].Text == strHidTotalValue || grdRow.Cells[colIdx].Text == "Total Value" || grdRow.Cells[colIdx].Text == strHidDPCollateralQty || grdRow.Cells[colIdx].Text == "DP Collateral Qty" || grdRow.Cells[colIdx].Text == strHidColltarealPrice || grdRow.Cells[colIdx].Text == "Collateral Price" || grdRow.Cells[colIdx].Text == strHidDPCollateralHairCutPerc || grdRow.Cells[colIdx].Text == "DP Collateral HairCut %" || grdRow.Cells[colIdx].Text == strHidSecurityCollateral || grdRow.Cells[colIdx].Text == "DP Security Collateral" || grdRow.Cells[colIdx].Text == strHidCreditForSale || grdRow.Cells[colIdx].Text == "Credit For Sale" || grdRow.Cells[colIdx].Text == strHidSARCollateralQty || grdRow.Cells[colIdx].Text == "SAR Collateral Qty" || grdRow.Cells[colIdx].Text == strHidSARSecurityCollateral || grdRow.Cells[colIdx].Text == "SAR Security Collateral" || grdRow.Cells[colIdx].Text == strHidTotalSecCollateral || grdRow.Cells[colIdx].Text == "Total Security Collateral" || grdRow.Cells[colIdx].Text == strHidAvPool || grdRow.Cells[colIdx].Text == "Available with POOL" || grdRow.Cells[colIdx].Text == strHidBlPool || grdRow.Cells[colIdx].Text == "Blocked with POOL" || grdRow.Cells[colIdx].Text == strHidFreePool || grdRow.Cells[colIdx].Text == "Free with POOL" || grdRow.Cells[colIdx].Text == strHidValuePool || grdRow.Cells[colIdx].Text == "Value with POOL" || grdRow.Cells[colIdx].Text == strHidPoolCollateralQty || grdRow.Cells[colIdx].Text == "POOL Collateral Qty" || grdRow.Cells[colIdx].Text == strHidPoolSecurityCollateral || grdRow.Cells[colIdx].Text == "POOL Security Collateral" || grdRow.Cells[colIdx].Text == strHidPoolCollHairCutPerc || grdRow.Cells[colIdx].Text == "POOL Collateral Haircut %" || grdRow.Cells[colIdx].Text == strHidSARCollHairCutPerc || grdRow.Cells[colIdx].Text == "SAR Collateral Haircut %" || grdRow.Cells[colIdx].Text == strHidCFSHairCutPerc || grdRow.Cells[colIdx].Text == "CFS Haircut %" || grdRow.Cells[colIdx].Text == strHidShortSellQty || grdRow.Cells[colIdx].Text == "Short Sell Qty" || grdRow.Cells[colIdx].Text == strHidPoolSARHolding || grdRow.Cells[colIdx].Text == "Pool + SAR Holding" || grdRow.Cells[colIdx].Text == strHidTotalCollateralQty || grdRow.Cells[colIdx].Text == "Total Collateral Qty")
                            e.Row.Cells[colIdx].Style.Add("display", "none");
                    }
                }
            }

            // Data rows read column identity from the stored header row, so a data row arriving
            // while grdRow is still null throws and is only logged.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The loop bound is the header's cell count, so every data row is assumed to have
                // the same number of cells as the header.
                for (int colIdx = 0; colIdx < grdRow.Cells.Count; colIdx++)
                {
                    if (IsMobileRequest == false)
                    {
                        // On desktop the scrip cell, column 5001, is built from segment, symbol
                        // and series; its content and click behaviour depend on whether an export
                        // is rendering.
                        LinkButton btnBuySell = null;
                        string strScripName = "";

                        if (grdRow.Cells[colIdx].ID == "5001") //Scripname
                        {
                            // During export the cell becomes plain text, so the rendered HTML
                            // carries no link control.
                            if (bHideScrip)
                            {
                                e.Row.Cells[colIdx].Text = e.Row.Cells[colMktSegIdx].Text.Trim() + " " + e.Row.Cells[colSymbolIdx].Text.Trim() + " " + e.Row.Cells[colSeriesIdx].Text.Trim();
                                strScripName = (e.Row.Cells[colIdx].Text.Trim()).Replace("&nbsp;", "");
                            }
                            else
                            {
                                // For a COMBINED row the segment prefix is dropped, so the link
                                // reads just symbol and series.
                                btnBuySell = new LinkButton();
                                if (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED")
                                {
                                    btnBuySell.Text = e.Row.Cells[colSymbolIdx].Text.Trim() + " " + e.Row.Cells[colSeriesIdx].Text.Trim();
                                }
                                else
                                {
                                    btnBuySell.Text = e.Row.Cells[colMktSegIdx].Text.Trim() + " " + e.Row.Cells[colSymbolIdx].Text.Trim() + " " + e.Row.Cells[colSeriesIdx].Text.Trim();
                                }
                                // Returning false from the client click stops the link from
                                // posting back; the row's own onclick attribute carries the action
                                // instead.
                                btnBuySell.OnClientClick = "javascript:return false;";
                                e.Row.Cells[colIdx].Controls.Add(btnBuySell);
                                // Blank cells render as &nbsp;, which is removed before the name
                                // is compared with SUBTOTAL and passed to SquareOff.
                                strScripName = (btnBuySell.Text.Trim()).Replace("&nbsp;", "");
                            }

                            // COMBINED and SUBTOTAL rows are styled as total rows in bold and,
                            // when clicked, call the page script GetFilteredStockView with the
                            // row's upper-cased ISIN; every other row calls SquareOff.
                            if (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED" || strScripName.Trim() == "SUBTOTAL")
                            {
                                e.Row.Cells[colIdx].Text = strScripName;
                                String strISIN = e.Row.Cells[colISINIdx].Text;
                                for (int i = 0; i < e.Row.Cells.Count; i++)
                                {
                                    e.Row.Cells[i].Attributes.Add("class", "grdTotalRows");
                                }
                                e.Row.ToolTip = "";
                                e.Row.Style.Add("cursor", "hand");
                                e.Row.Style.Add("font-weight", "bold");
                                e.Row.Attributes.Add("onclick", "javascript:GetFilteredStockView('" + strISIN.Trim().ToUpper() + "');");
                            }
                            else
                            {
                                if (btnBuySell != null)
                                    btnBuySell.ToolTip = "Click here for Sell Off Stock";
                                e.Row.ToolTip = "Click here for Sell Off Stock";
                                e.Row.Style.Add("cursor", "pointer");
                                // SquareOff receives segment, symbol, series, the four sell-off
                                // quantities in a fixed order, token, the cleaned scrip name and
                                // the POOL sell-off, all as single-quoted strings built from cell
                                // text, so this order must match the script's parameter list.
                                e.Row.Attributes.Add("onclick", "javascript:SquareOff('" + e.Row.Cells[colMktSegIdx].Text.Trim() + "','" + e.Row.Cells[colSymbolIdx].Text.Trim() + "','" + e.Row.Cells[colSeriesIdx].Text.Trim() + "','" + e.Row.Cells[colSellOfTodayIdx].Text.Trim() + "','" + e.Row.Cells[colSellOfReceivablesIdx].Text.Trim() + "','" + e.Row.Cells[colSellOfDematIdx].Text.Trim() + "','" + e.Row.Cells[colTokenIdx].Text.Trim() + "','" + strScripName + "','" + e.Row.Cells[colSellOfPOOLIdx].Text.Trim() + "')");
                            }

                            // The width is set on the header cell, once per data row, fixing the
                            // scrip column at 550 pixels.
                            grdRow.Cells[colIdx].Width = Unit.Pixel(550);
                        }
                    }
                    else
                    {
                        // On mobile the name is built for every column but is used only at the
                        // scrip column, where a HyperLink holding the name and no URL is added.
                        string strScripName = "";
                        strScripName = e.Row.Cells[colMktSegIdx].Text.Trim() + " " + e.Row.Cells[colSymbolIdx].Text.Trim() + " " + e.Row.Cells[colSeriesIdx].Text.Trim();
                        strScripName = (strScripName.Trim()).Replace("&nbsp;", "");

                        HyperLink lnkSQ = new HyperLink();
                        lnkSQ.Text = strScripName;

                        if (grdRow.Cells[colIdx].ID == "5001") //Scripname
                        {
                            e.Row.Cells[colScripNameIdx].Controls.Add(lnkSQ);

                            if (strScripName.Trim() == "COMBINED" || strScripName.Trim() == "SUBTOTAL")
                            {
                                for (int i = 0; i < e.Row.Cells.Count; i++)
                                {
                                    e.Row.Cells[i].Attributes.Add("class", "grdTotalRows");
                                }
                            }
                        }
                    }

                    #region add values to summaries

                    // Each formatting step sits in its own empty catch, so a cell whose text is
                    // not numeric keeps its raw text and the rest of the row still processes.
                    // Closing price is shown with two decimals.
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == ((int)eGENTOKEN.CLOSINGPRICE).ToString())
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                    }
                    catch { }

                    #region DP Info
                    // Each summed column follows one pattern: reformat the cell with
                    // CommonMethods.FormatNumber (0 decimals for quantities, 2 for values), then
                    // add the formatted text back into its total. With Combined selected only rows
                    // whose segment cell is COMBINED count; with a single exchange selected every
                    // row counts. If converting back fails, the catch skips the addition but the
                    // cell keeps its new text.
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5003")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            // Example: with Combined selected, an NSE row of 100 and a COMBINED
                            // row of 150 in column 5003 add only 150 to iDPAvail; with isCombined
                            // false both rows add, giving 250.
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iDPAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iDPAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5004")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iDPBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iDPBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5005")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iDPFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iDPFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5006")
                        {
                            // Value columns keep two decimals and are summed as doubles.
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbDPValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbDPValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }
                    #endregion //DP Info

                    #region Receivables Info
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5007")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iRecvAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iRecvAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5008")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iRecvBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iRecvBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5009")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iRecvFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iRecvFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5010")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbRecvValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbRecvValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }
                    #endregion //Receivables Info

                    #region Today Info
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5011")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iTodayAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iTodayAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5012")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iTodayBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iTodayBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5013")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iTodayFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iTodayFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5014")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbTodayValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbTodayValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }
                    #endregion //Today Info

                    #region Total Info
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5015")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iTotalAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iTotalAvail += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5016")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iTotalBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iTotalBlock += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5017")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iTotalFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iTotalFree += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5018")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbTotalValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbTotalValue += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }
                    #endregion //Total Info

                    #region Collateral Info
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5019")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iDPCollateralQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iDPCollateralQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        // Collateral price and the DP haircut percentage are formatted but not
                        // added to any total.
                        if (grdRow.Cells[colIdx].ID == "5020")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);

                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5021")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);

                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5022")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbDPSecurityCollateral += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbDPSecurityCollateral += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5023")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbCreditForSale += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbCreditForSale += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5024")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iSARCollateralQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iSARCollateralQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5025")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbSARSecurityCollateral += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbSARSecurityCollateral += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5026")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbTotalSecurityCollateral += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbTotalSecurityCollateral += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }
                    #endregion //Collateral Info

                    #region POOL Info
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5030")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iAvailableWithPool += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iAvailableWithPool += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5031")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iBlockedWithPool += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iBlockedWithPool += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5032")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iFreeWithPOOL += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iFreeWithPOOL += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5033")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbValueWithPool += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbValueWithPool += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5034")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iPoolCollateralQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iPoolCollateralQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    // Columns 5035, 5036 and 5037 are likewise only formatted.
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5035")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5036")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5037")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                        }
                    }
                    catch { }

                    // Unlike the other percentage columns, 5038 is also added into
                    // dbCFSHaircutPer.
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5038")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 2);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbCFSHaircutPer += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbCFSHaircutPer += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5039")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                iShortSellQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                iShortSellQty += Convert.ToInt32(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    // Columns 5041 and 5042 are shown without decimals but summed as doubles into
                    // dbPoolSARHolding and dbTotalCollateralQty.
                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5041")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED")
                            {
                                dbPoolSARHolding += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbPoolSARHolding += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        if (grdRow.Cells[colIdx].ID == "5042")
                        {
                            e.Row.Cells[colIdx].Text = CommonMethods.FormatNumber(Convert.ToDouble(e.Row.Cells[colIdx].Text), 0);
                            if (isCombined == true && (e.Row.Cells[colMktSegIdx].Text.Trim() == "COMBINED"))
                            {
                                dbTotalCollateralQty += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                            else if (isCombined == false)
                            {
                                dbTotalCollateralQty += Convert.ToDouble(e.Row.Cells[colIdx].Text);
                            }
                        }
                    }
                    catch { }

                    #endregion //POOL Info

                    #endregion

                    // Data cells are hidden by the same header-text lists as the header pass,
                    // keyed on grdRow's text, so a data cell hides exactly when its column's
                    // header is hidden.
                    if (IsMobileRequest == false)
                    {
                        grdRow.Cells[colIdx].Style.Add("white-space", "nowrap");
                        if (grdRow.Cells[colIdx].Text == strHidExchange || grdRow.Cells[colIdx].Text == "nSellOfToday" || grdRow.Cells[colIdx].Text == "nSellOfReceivables" || grdRow.Cells[colIdx].Text == "nSellOfDemat" || grdRow.Cells[colIdx].Text == "nSellOfPOOL" || grdRow.Cells[colIdx].Text == strHidToken || grdRow.Cells[colIdx].Text == strHidSeries || grdRow.Cells[colIdx].Text == strHidSymbol || grdRow.Cells[colIdx].Text == strHidISIN || grdRow.Cells[colIdx].Text == strHidLTP || grdRow.Cells[colIdx].Text == strHidDPAvail || grdRow.Cells[colIdx].Text == strHidDPBlock || grdRow.Cells[colIdx].Text == strHidDPFree || grdRow.Cells[colIdx].Text == strHidDPValue || grdRow.Cells[colIdx].Text == strHidRecvAvail || grdRow.Cells[colIdx].Text == strHidRecvBlock || grdRow.Cells[colIdx].Text == strHidRecvFree || grdRow.Cells[colIdx].Text == strHidRecvValue || grdRow.Cells[colIdx].Text == strHidTodayAvail || grdRow.Cells[colIdx].Text == strHidTodayBlock || grdRow.Cells[colIdx].Text == strHidTodayFree || grdRow.Cells[colIdx].Text == strHidTodayValue || grdRow.Cells[colIdx].Text == strHidTotalAvail || grdRow.Cells[colIdx].Text == strHidTotalBlock || grdRow.Cells[colIdx].Text == strHidTotalFree || grdRow.Cells[colIdx].Text == strHidTotalValue || grdRow.Cells[colIdx].Text == strHidDPCollateralQty || grdRow.Cells[colIdx].Text == strHidColltarealPrice || grdRow.Cells[colIdx].Text == strHidDPCollateralHairCutPerc || grdRow.Cells[colIdx].Text == strHidSecurityCollateral || grdRow.Cells[colIdx].Text == strHidCreditForSale || grdRow.Cells[colIdx].Text == strHidSARCollateralQty || grdRow.Cells[colIdx].Text == strHidSARSecurityCollateral || grdRow.Cells[colIdx].Text == strHidTotalSecCollateral || grdRow.Cells[colIdx].Text == strHidAvPool || grdRow.Cells[colIdx].Text == strHidBlPool || grdRow.Cells[colIdx].Text == strHidFreePool || grdRow.Cells[colIdx].Text == strHidValuePool || grdRow.Cells[colIdx].Text == strHidPoolCollateralQty || grdRow.Cells[colIdx].Text == strHidPoolSecurityCollateral || grdRow.Cells[colIdx].Text == strHidPoolCollHairCutPerc || grdRow.Cells[colIdx].Text == strHidSARCollHairCutPerc || grdRow.Cells[colIdx].Text == strHidCFSHairCutPerc || grdRow.Cells[colIdx].Text == strHidShortSellQty || grdRow.Cells[colIdx].Text == "Close Prc" || grdRow.Cells[colIdx].Text == strHidPoolSARHolding || grdRow.Cells[colIdx].Text == strHidTotalCollateralQty)
                            e.Row.Cells[colIdx].Style.Add("display", "none");
                    }
                    else
                    {
                        if (grdRow.Cells[colIdx].Text == strHidExchange || grdRow.Cells[colIdx].Text == "nSellOfToday" || grdRow.Cells[colIdx].Text == "nSellOfReceivables" || grdRow.Cells[colIdx].Text == "nSellOfDemat" || grdRow.Cells[colIdx].Text == "nSellOfPOOL" || grdRow.Cells[colIdx].Text == strHidToken || grdRow.Cells[colIdx].Text == strHidSeries || grdRow.Cells[colIdx].Text == strHidSymbol || grdRow.Cells[colIdx].Text == strHidISIN || grdRow.Cells[colIdx].Text == "ISIN" || grdRow.Cells[colIdx].Text == strHidLTP || grdRow.Cells[colIdx].Text == "LTP" || grdRow.Cells[colIdx].Text == strHidDPAvail || grdRow.Cells[colIdx].Text == "DP Avail" || grdRow.Cells[colIdx].Text == strHidDPBlock || grdRow.Cells[colIdx].Text == "DP Block" || grdRow.Cells[colIdx].Text == strHidDPFree || grdRow.Cells[colIdx].Text == "DP Free" || grdRow.Cells[colIdx].Text == strHidDPValue || grdRow.Cells[colIdx].Text == "DP Value" || grdRow.Cells[colIdx].Text == strHidRecvAvail || grdRow.Cells[colIdx].Text == "Recv Avail" || grdRow.Cells[colIdx].Text == strHidRecvBlock || grdRow.Cells[colIdx].Text == "Recv Block" || grdRow.Cells[colIdx].Text == strHidRecvFree || grdRow.Cells[colIdx].Text == "Recv Free" || grdRow.Cells[colIdx].Text == strHidRecvValue || grdRow.Cells[colIdx].Text == "Recv Value" || grdRow.Cells[colIdx].Text == strHidTodayAvail || grdRow.Cells[colIdx].Text == "Today Avail" || grdRow.Cells[colIdx].Text == strHidTodayBlock || grdRow.Cells[colIdx].Text == "Today Block" || grdRow.Cells[colIdx].Text == strHidTodayFree || grdRow.Cells[colIdx].Text == "Today Free" || grdRow.Cells[colIdx].Text == strHidTodayValue || grdRow.Cells[colIdx].Text == "Today Value" || grdRow.Cells[colIdx].Text == "Close Prc" || grdRow.Cells[colIdx].Text == strHidTotalValue || grdRow.Cells[colIdx].Text == "Total Value" || grdRow.Cells[colIdx].Text == strHidDPCollateralQty || grdRow.Cells[colIdx].Text == "DP Collateral Qty" || grdRow.Cells[colIdx].Text == strHidColltarealPrice || grdRow.Cells[colIdx].Text == "Collateral Price" || grdRow.Cells[colIdx].Text == strHidDPCollateralHairCutPerc || grdRow.Cells[colIdx].Text == "DP Collateral HairCut %" || grdRow.Cells[colIdx].Text == strHidSecurityCollateral || grdRow.Cells[colIdx].Text == "DP Security Collateral" || grdRow.Cells[colIdx].Text == strHidCreditForSale || grdRow.Cells[colIdx].Text == "Credit For Sale" || grdRow.Cells[colIdx].Text == strHidSARCollateralQty || grdRow.Cells[colIdx].Text == "SAR Collateral Qty" || grdRow.Cells[colIdx].Text == strHidSARSecurityCollateral || grdRow.Cells[colIdx].Text == "SAR Security Collateral" || grdRow.Cells[colIdx].Text == strHidTotalSecCollateral || grdRow.Cells[colIdx].Text == "Total Security Collateral" || grdRow.Cells[colIdx].Text == strHidAvPool || grdRow.Cells[colIdx].Text == "Available with POOL" || grdRow.Cells[colIdx].Text == strHidBlPool || grdRow.Cells[colIdx].Text == "Blocked with POOL" || grdRow.Cells[colIdx].Text == strHidFreePool || grdRow.Cells[colIdx].Text == "Free with POOL" || grdRow.Cells[colIdx].Text == strHidValuePool || grdRow.Cells[colIdx].Text == "Value with POOL" || grdRow.Cells[colIdx].Text == strHidPoolCollateralQty || grdRow.Cells[colIdx].Text == "POOL Collateral Qty" || grdRow.Cells[colIdx].Text == strHidPoolSecurityCollateral || grdRow.Cells[colIdx].Text == "POOL Security Collateral" || grdRow.Cells[colIdx].Text == strHidPoolCollHairCutPerc || grdRow.Cells[colIdx].Text == "POOL Collateral Haircut %" || grdRow.Cells[colIdx].Text == strHidSARCollHairCutPerc || grdRow.Cells[colIdx].Text == "SAR Collateral Haircut %" || grdRow.Cells[colIdx].Text == strHidCFSHairCutPerc || grdRow.Cells[colIdx].Text == "CFS Haircut %" || grdRow.Cells[colIdx].Text == strHidShortSellQty || grdRow.Cells[colIdx].Text == "Short Sell Qty" || grdRow.Cells[colIdx].Text == strHidPoolSARHolding || grdRow.Cells[colIdx].Text == "Pool + SAR Holding" || grdRow.Cells[colIdx].Text == strHidTotalCollateralQty || grdRow.Cells[colIdx].Text == "Total Collateral Qty")
                            e.Row.Cells[colIdx].Style.Add("display", "none");
                    }
                }
                // On desktop each data row gets an ID of the form |token|color, where color is the
                // eMktSegmentsColors integer for the row's segment; for any other segment,
                // COMBINED included, the color part is empty.
                if (IsMobileRequest == false)
                {
                    if (e.Row.Cells[colMktSegIdx].Text.Trim() == "NSE")
                    {
                        strColor = ((int)eMktSegmentsColors.NSE).ToString();
                    }
                    if (e.Row.Cells[colMktSegIdx].Text.Trim() == "BSE")
                    {
                        strColor = ((int)eMktSegmentsColors.BSE).ToString();
                    }
                    if (e.Row.Cells[colMktSegIdx].Text.Trim() == "MSE")
                    {
                        strColor = ((int)eMktSegmentsColors.MSE).ToString();
                    }
                    if (e.Row.Cells[colMktSegIdx].Text.Trim() == "DSE")
                    {
                        strColor = ((int)eMktSegmentsColors.DSE).ToString();
                    }
                    // A blank token cell renders as &nbsp;; it is emptied so such a row's ID
                    // becomes || followed by the color.
                    if (e.Row.Cells[colTokenIdx].Text.Trim() == null || e.Row.Cells[colTokenIdx].Text.Trim() == "&nbsp;")
                    {
                        e.Row.Cells[colTokenIdx].Text = "";
                    }
                    e.Row.ID = "|" + e.Row.Cells[colTokenIdx].Text.Trim() + "|" + strColor;
                }
            }
            // The footer is the last row event of a bind, so the running totals are complete when
            // it runs.
            if (e.Row.RowType == DataControlRowType.Footer)
            {
                // Only the security collateral total leaves the handler: it is written to
                // hidCollateralValue with two decimals, e.g. 12500.5 becomes 12500.50, and
                // FillSummaryValues later copies it into txtCollateralValue.
                hidCollateralValue.Value = dbTotalSecurityCollateral.ToString("F2");

                // Footer cells are hidden by the same header-text rules as the header and data
                // rows, keeping the footer aligned with the visible columns.
                for (int colIdx = 0; colIdx < grdRow.Cells.Count; colIdx++)
                {
                    if (IsMobileRequest == false)
                    {
                        grdRow.Cells[colIdx].Style.Add("white-space", "nowrap");
                        if (grdRow.Cells[colIdx].Text == strHidExchange || grdRow.Cells[colIdx].Text == "nSellOfToday" || grdRow.Cells[colIdx].Text == "nSellOfReceivables" || grdRow.Cells[colIdx].Text == "nSellOfDemat" || grdRow.Cells[colIdx].Text == "nSellOfPOOL" || grdRow.Cells[colIdx].Text == strHidToken || grdRow.Cells[colIdx].Text == strHidSeries || grdRow.Cells[colIdx].Text == strHidSymbol || grdRow.Cells[colIdx].Text == strHidISIN || grdRow.Cells[colIdx].Text == strHidLTP || grdRow.Cells[colIdx].Text == strHidDPAvail || grdRow.Cells[colIdx].Text == strHidDPBlock || grdRow.Cells[colIdx].Text == strHidDPFree || grdRow.Cells[colIdx].Text == strHidDPValue || grdRow.Cells[colIdx].Text == strHidRecvAvail || grdRow.Cells[colIdx].Text == strHidRecvBlock || grdRow.Cells[colIdx].Text == strHidRecvFree || grdRow.Cells[colIdx].Text == strHidRecvValue || grdRow.Cells[colIdx].Text == strHidTodayAvail || grdRow.Cells[colIdx].Text == strHidTodayBlock || grdRow.Cells[colIdx].Text == strHidTodayFree || grdRow.Cells[colIdx].Text == strHidTodayValue || grdRow.Cells[colIdx].Text == strHidTotalAvail || grdRow.Cells[colIdx].Text == strHidTotalBlock || grdRow.Cells[colIdx].Text == strHidTotalFree || grdRow.Cells[colIdx].Text == strHidTotalValue || grdRow.Cells[colIdx].Text == strHidDPCollateralQty || grdRow.Cells[colIdx].Text == strHidColltarealPrice || grdRow.Cells[colIdx].Text == strHidDPCollateralHairCutPerc || grdRow.Cells[colIdx].Text == strHidSecurityCollateral || grdRow.Cells[colIdx].Text == strHidCreditForSale || grdRow.Cells[colIdx].Text == strHidSARCollateralQty || grdRow.Cells[colIdx].Text == strHidSARSecurityCollateral || grdRow.Cells[colIdx].Text == strHidTotalSecCollateral || grdRow.Cells[colIdx].Text == strHidAvPool || grdRow.Cells[colIdx].Text == strHidBlPool || grdRow.Cells[colIdx].Text == strHidFreePool || grdRow.Cells[colIdx].Text == strHidValuePool || grdRow.Cells[colIdx].Text == strHidPoolCollateralQty || grdRow.Cells[colIdx].Text == strHidPoolSecurityCollateral || grdRow.Cells[colIdx].Text == strHidPoolCollHairCutPerc || grdRow.Cells[colIdx].Text == strHidSARCollHairCutPerc || grdRow.Cells[colIdx].Text == strHidCFSHairCutPerc || grdRow.Cells[colIdx].Text == strHidShortSellQty || grdRow.Cells[colIdx].Text == "Close Prc" || grdRow.Cells[colIdx].Text == strHidPoolSARHolding || grdRow.Cells[colIdx].Text == strHidTotalCollateralQty)
                            e.Row.Cells[colIdx].Style.Add("display", "none");
                    }
                    else
                    {
                        if (grdRow.Cells[colIdx].Text == strHidExchange || grdRow.Cells[colIdx].Text == "nSellOfToday" || grdRow.Cells[colIdx].Text == "nSellOfReceivables" || grdRow.Cells[colIdx].Text == "nSellOfDemat" || grdRow.Cells[colIdx].Text == "nSellOfPOOL" || grdRow.Cells[colIdx].Text == strHidToken || grdRow.Cells[colIdx].Text == strHidSeries || grdRow.Cells[colIdx].Text == strHidSymbol || grdRow.Cells[colIdx].Text == strHidISIN || grdRow.Cells[colIdx].Text == "ISIN" || grdRow.Cells[colIdx].Text == strHidLTP || grdRow.Cells[colIdx].Text == "LTP" || grdRow.Cells[colIdx].Text == strHidDPAvail || grdRow.Cells[colIdx].Text == "DP Avail" || grdRow.Cells[colIdx].Text == strHidDPBlock || grdRow.Cells[colIdx].Text == "DP Block" || grdRow.Cells[colIdx].Text == strHidDPFree || grdRow.Cells[colIdx].Text == "DP Free" || grdRow.Cells[colIdx].Text == strHidDPValue || grdRow.Cells[colIdx].Text == "DP Value" || grdRow.Cells[colIdx].Text == strHidRecvAvail || grdRow.Cells[colIdx].Text == "Recv Avail" || grdRow.Cells[colIdx].Text == strHidRecvBlock || grdRow.Cells[colIdx].Text == "Recv Block" || grdRow.Cells[colIdx].Text == strHidRecvFree || grdRow.Cells[colIdx].Text == "Recv Free" || grdRow.Cells[colIdx].Text == strHidRecvValue || grdRow.Cells[colIdx].Text == "Recv Value" || grdRow.Cells[colIdx].Text == strHidTodayAvail || grdRow.Cells[colIdx].Text == "Today Avail" || grdRow.Cells[colIdx].Text == strHidTodayBlock || grdRow.Cells[colIdx].Text == "Today Block" || grdRow.Cells[colIdx].Text == strHidTodayFree || grdRow.Cells[colIdx].Text == "Today Free" || grdRow.Cells[colIdx].Text == strHidTodayValue || grdRow.Cells[colIdx].Text == "Today Value" || grdRow.Cells[colIdx].Text == "Close Prc" || grdRow.Cells[colIdx].Text == strHidTotalValue || grdRow.Cells[colIdx].Text == "Total Value" || grdRow.Cells[colIdx].Text == strHidDPCollateralQty || grdRow.Cells[colIdx].Text == "DP Collateral Qty" || grdRow.Cells[colIdx].Text == strHidColltarealPrice || grdRow.Cells[colIdx].Text == "Collateral Price" || grdRow.Cells[colIdx].Text == strHidDPCollateralHairCutPerc || grdRow.Cells[colIdx].Text == "DP Collateral HairCut %" || grdRow.Cells[colIdx].Text == strHidSecurityCollateral || grdRow.Cells[colIdx].Text == "DP Security Collateral" || grdRow.Cells[colIdx].Text == strHidCreditForSale || grdRow.Cells[colIdx].Text == "Credit For Sale" || grdRow.Cells[colIdx].Text == strHidSARCollateralQty || grdRow.Cells[colIdx].Text == "SAR Collateral Qty" || grdRow.Cells[colIdx].Text == strHidSARSecurityCollateral || grdRow.Cells[colIdx].Text == "SAR Security Collateral" || grdRow.Cells[colIdx].Text == strHidTotalSecCollateral || grdRow.Cells[colIdx].Text == "Total Security Collateral" || grdRow.Cells[colIdx].Text == strHidAvPool || grdRow.Cells[colIdx].Text == "Available with POOL" || grdRow.Cells[colIdx].Text == strHidBlPool || grdRow.Cells[colIdx].Text == "Blocked with POOL" || grdRow.Cells[colIdx].Text == strHidFreePool || grdRow.Cells[colIdx].Text == "Free with POOL" || grdRow.Cells[colIdx].Text == strHidValuePool || grdRow.Cells[colIdx].Text == "Value with POOL" || grdRow.Cells[colIdx].Text == strHidPoolCollateralQty || grdRow.Cells[colIdx].Text == "POOL Collateral Qty" || grdRow.Cells[colIdx].Text == strHidPoolSecurityCollateral || grdRow.Cells[colIdx].Text == "POOL Security Collateral" || grdRow.Cells[colIdx].Text == strHidPoolCollHairCutPerc || grdRow.Cells[colIdx].Text == "POOL Collateral Haircut %" || grdRow.Cells[colIdx].Text == strHidSARCollHairCutPerc || grdRow.Cells[colIdx].Text == "SAR Collateral Haircut %" || grdRow.Cells[colIdx].Text == strHidCFSHairCutPerc || grdRow.Cells[colIdx].Text == "CFS Haircut %" || grdRow.Cells[colIdx].Text == strHidShortSellQty || grdRow.Cells[colIdx].Text == "Short Sell Qty" || grdRow.Cells[colIdx].Text == strHidPoolSARHolding || grdRow.Cells[colIdx].Text == "Pool + SAR Holding" || grdRow.Cells[colIdx].Text == strHidTotalCollateralQty || grdRow.Cells[colIdx].Text == "Total Collateral Qty")
                            e.Row.Cells[colIdx].Style.Add("display", "none");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("StockView.aspx", "FTReportGridUC1_gvRowEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Set only while FTReportGridUC1_gvExportEvent runs, making the row handler write the scrip
    /// name as plain text instead of a link; the finally block there clears it.
    /// </summary>
    protected bool bHideScrip = false;

    /// <summary>
    /// Exports the full stock view: turns paging off, rebinds with a filter of the allowed
    /// segments, renders the grid to HTML, restores paging, and hands the HTML and table to
    /// ExportReportGrid.
    /// </summary>
    private void FTReportGridUC1_gvExportEvent(object sender, ImageClickEventArgs e)
    {
        try
        {
            // bHideScrip is set before the bind so every scrip cell in this bind is plain text;
            // the finally block clears it even when the export throws.
            bHideScrip = true;
            FTReportGridUC1.GridPaging = false;
            FTReportGridUC1.ExcelClick = true;
            FTReportGridUC1.BorderWidth = 1;

            DataTable dt = BindStockView();

            DataView dv = dt.DefaultView;
            // hidExchAllowed becomes an IN list, e.g. 'NSE','BSE','COMBINED' gives [1] in
            // ('NSE','BSE','COMBINED'). If BindStockView returned null, DefaultView throws and the
            // export is only logged.
            String filterclause = "[1] in (" + hidExchAllowed.Value + ")";
            dv.RowFilter = filterclause;

            FTReportGridUC1.BindReportGrid(dt);
            // Rendering the grid outside the page's form is accepted only because
            // VerifyRenderingInServerForm is overridden below.
            System.IO.StringWriter stringWrite = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
            FTReportGridUC1.ReportGrid.RenderControl(htmlWrite);
            // Paging is switched back on before exporting, after the full grid has already been
            // rendered into stringWrite.
            FTReportGridUC1.GridPaging = true;
            FTReportGridUC1.ExportReportGrid(stringWrite, dt, "StockView");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("StockView.aspx", "FTReportGridUC1_gvExportEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        finally
        {
            bHideScrip = false;
        }
    }

    /// <summary>
    /// Overridden with an empty body so RenderControl on the grid during export and email does not
    /// raise the usual error that a control must sit inside a form with runat=server.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    /// <summary>
    /// Builds the exchange drop-down and, alongside it, the quoted list in hidExchAllowed used by
    /// the export filter. Example: on desktop with NSE and MSE on and BSE and DSE off, the items
    /// are Combined, NSE and MSE EQUITIES and the list is 'NSE','MSE','COMBINED'.
    /// </summary>
    private void BindExchList()
    {
        Dictionary<String, String> SegData = new Dictionary<String, String>();
        // The dictionary indexer throws if a segment key is absent, and nothing here catches it,
        // so the exception reaches Page_Load's catch and the drop-down stays unbound.
        Dictionary<String, String> exchangesAllowed = SessionManager.GetLoggedinUser.ExchangesAllowed;
        // Combined is always first with key 0, which BindStockView treats as the combined view.
        SegData.Add("0", "Combined");
        if (IsMobileRequest == false)
        {
            if (exchangesAllowed[((int)eMktSegmentsIdx.NSE).ToString()] == "ON")
            {
                SegData.Add(((int)eMktSegmentsIdx.NSE).ToString(), "NSE");
                // NSE assigns rather than appends, so the list restarts here; when NSE is off, the
                // list starts from whatever value the hidden field already held.
                hidExchAllowed.Value = "'NSE',";
            }

            if (exchangesAllowed[((int)eMktSegmentsIdx.BSE).ToString()] == "ON")
            {
                SegData.Add(((int)eMktSegmentsIdx.BSE).ToString(), "BSE");
                hidExchAllowed.Value += "'BSE',";
            }
        }
        else
        {
            // On mobile, NSE and BSE also need the LBS_NSE_ON or LBS_BSE_ON setting to be ON in
            // addition to the user's allowed segments.
            if (ConfigManager.LBS_NSE_ON == "ON")
            {
                if (exchangesAllowed[((int)eMktSegmentsIdx.NSE).ToString()] == "ON")
                {
                    SegData.Add(((int)eMktSegmentsIdx.NSE).ToString(), "NSE");
                    hidExchAllowed.Value = "'NSE',";
                }
            }

            if (ConfigManager.LBS_BSE_ON == "ON")
            {
                if (exchangesAllowed[((int)eMktSegmentsIdx.BSE).ToString()] == "ON")
                {
                    SegData.Add(((int)eMktSegmentsIdx.BSE).ToString(), "BSE");
                    hidExchAllowed.Value += "'BSE',";
                }
            }
        }
        // MSE and DSE depend only on the user's allowed segments on both desktop and mobile; MSE
        // is listed as MSE EQUITIES.
        if (exchangesAllowed[((int)eMktSegmentsIdx.MSE).ToString()] == "ON")
        {
            SegData.Add(((int)eMktSegmentsIdx.MSE).ToString(), "MSE EQUITIES");
            hidExchAllowed.Value += "'MSE',";
        }
        if (exchangesAllowed[((int)eMktSegmentsIdx.DSE).ToString()] == "ON")
        {
            SegData.Add(((int)eMktSegmentsIdx.DSE).ToString(), "DSE");
            hidExchAllowed.Value += "'DSE',";
        }

        // COMBINED is always appended last with no trailing comma, so the list ends as a valid IN
        // clause even when no segment is on.
        hidExchAllowed.Value += "'COMBINED'";

        // Dictionary entries bind as Key/Value pairs: the segment index string is the item value
        // and the label is its text.
        ddlExchange.DataSource = SegData;
        ddlExchange.DataTextField = "Value";
        ddlExchange.DataValueField = "Key";
        ddlExchange.DataBind();
    }

    /// <summary>
    /// Emails the full grid the same way the export works, but without the segment filter and
    /// without plain-text scrip names, under the subject Stock View.
    /// </summary>
    private void FTReportGridUC1_gvEmailEvent(object sender, EventArgs e)
    {
        try
        {
            FTReportGridUC1.GridPaging = false;
            DataTable dt = BindStockView();
            FTReportGridUC1.BindReportGrid(dt);
            System.IO.StringWriter stringWrite = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
            FTReportGridUC1.ReportGrid.RenderControl(htmlWrite);
            FTReportGridUC1.GridPaging = true;
            FTReportGridUC1.EmailSubject = "Stock View";
            FTReportGridUC1.EmailReportGrid(stringWrite, dt);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("StockView.aspx", "FTReportGridUC1_gvEmailEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Fills htColumnMap from the template's column ids and names, or from a fixed default list for
    /// other manager versions, then gives a label to each column the page needs but the list lacks.
    /// The map is filled only while empty, so later calls on the same page instance change nothing.
    /// </summary>
    private void CreateColumnHash(Template objTemp)
    {
        string[] strTempColList = null;
        string[] strTempColName = null;
        if (objUser == null)
            objUser = SessionManager.GetLoggedinUser;

        if (objUser.ManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(objUser.ManagerVersion))
        {
            strTempColList = objTemp.AssignedColumns.Split("|".ToCharArray());
            strTempColName = objTemp.AssignedColumnNames.Split("|".ToCharArray());
        }
        else
        {
            //Pre 9105 then Hardcode the default columns
            string strDefaultCollAssignedCol = "5001|5002|76|8|5003|5004|5005|5006|5007|5008|5009|5010|5011|5012|5013|5014|5015|5016|5017|5018|5020|5019|5021|5022|5024|5025|5026|5023|5043|5044|5045|5046";
            string strDefaultCollAssignedColName = "ScripName|ISIN|ClosingPrice|LTP|DPAvail|DPBlock|DPFree|DPValue|RecvAvail|RecvBlock|RecvFree|RecvValue|TodayAvail|TodayBlock|TodayFree|TodayValue|TotalAvail|TotalBlock|TotalFree|TotalValue|CollateralPrice|DPCollateralQty|DPCollateralHairCut%|DPSecurityCollateral|SARCollateralQty|SARSecurityCollateral|TotalSecurityCollateral|CreditForSale|BuyAveragePrice|Indicator|CurrentValue|MTMValue";
            // The default lists hold 32 ids and 32 labels, paired position by position.
            strTempColList = strDefaultCollAssignedCol.Split("|".ToCharArray());
            strTempColName = strDefaultCollAssignedColName.Split("|".ToCharArray());
        }

        // Hashtable.Add throws ArgumentException on a duplicate key, so a list naming the same id
        // twice aborts the fill and the error reaches BindStockView's catch.
        if (htColumnMap.Count == 0)
        {
            for (int i = 0; i < strTempColList.Length; i++)
            {
                htColumnMap.Add(strTempColList[i], strTempColName[i]);
            }

            // Each fallback is added only when the key is absent (the Hashtable indexer returns
            // null for a missing key) and gets one of the strHid labels the row handler hides.
            if (htColumnMap[((int)eGENTOKEN.MKTSEG).ToString()] == null) htColumnMap.Add(((int)eGENTOKEN.MKTSEG).ToString(), strHidExchange);

            //Work around to include this natural order columns
            if (htColumnMap[((int)eGENTOKEN.TOKEN).ToString()] == null) htColumnMap.Add(((int)eGENTOKEN.TOKEN).ToString(), strHidToken);

            if (htColumnMap[((int)eGENTOKEN.SERIES).ToString()] == null) htColumnMap.Add(((int)eGENTOKEN.SERIES).ToString(), strHidSeries);

            if (htColumnMap[((int)eGENTOKEN.SYMBOL).ToString()] == null) htColumnMap.Add(((int)eGENTOKEN.SYMBOL).ToString(), strHidSymbol);

            // 5002 is among the required fallbacks; PopulateScripDetails and FillSummaryValues
            // read it as the ISIN column.
            if (htColumnMap["5002"] == null) htColumnMap.Add("5002", strHidISIN);

            if (htColumnMap[((int)eGENTOKEN.LTP).ToString()] == null) htColumnMap.Add(((int)eGENTOKEN.LTP).ToString(), strHidLTP);

            if (htColumnMap["5003"] == null) htColumnMap.Add("5003", strHidDPAvail);

            if (htColumnMap["5004"] == null) htColumnMap.Add("5004", strHidDPBlock);

            if (htColumnMap["5005"] == null) htColumnMap.Add("5005", strHidDPFree);

            if (htColumnMap["5006"] == null) htColumnMap.Add("5006", strHidDPValue);

            if (htColumnMap["5007"] == null) htColumnMap.Add("5007", strHidRecvAvail);

            if (htColumnMap["5008"] == null) htColumnMap.Add("5008", strHidRecvBlock);

            if (htColumnMap["5009"] == null) htColumnMap.Add("5009", strHidRecvFree);

            if (htColumnMap["5010"] == null) htColumnMap.Add("5010", strHidRecvValue);

            if (htColumnMap["5011"] == null) htColumnMap.Add("5011", strHidTodayAvail);

            if (htColumnMap["5012"] == null) htColumnMap.Add("5012", strHidTodayBlock);

            if (htColumnMap["5013"] == null) htColumnMap.Add("5013", strHidTodayFree);

            if (htColumnMap["5014"] == null) htColumnMap.Add("5014", strHidTodayValue);

            if (htColumnMap["5015"] == null) htColumnMap.Add("5015", strHidTotalAvail);

            if (htColumnMap["5016"] == null) htColumnMap.Add("5016", strHidTotalBlock);

            if (htColumnMap["5017"] == null) htColumnMap.Add("5017", strHidTotalFree);

            if (htColumnMap["5018"] == null) htColumnMap.Add("5018", strHidTotalValue);

            if (htColumnMap["5019"] == null) htColumnMap.Add("5019", strHidDPCollateralQty);

            if (htColumnMap["5020"] == null) htColumnMap.Add("5020", strHidColltarealPrice);

            if (htColumnMap["5021"] == null) htColumnMap.Add("5021", strHidDPCollateralHairCutPerc);

            if (htColumnMap["5022"] == null) htColumnMap.Add("5022", strHidSecurityCollateral);

            if (htColumnMap["5023"] == null) htColumnMap.Add("5023", strHidCreditForSale);

            if (htColumnMap["5024"] == null) htColumnMap.Add("5024", strHidSARCollateralQty);

            if (htColumnMap["5025"] == null) htColumnMap.Add("5025", strHidSARSecurityCollateral);

            if (htColumnMap["5026"] == null) htColumnMap.Add("5026", strHidTotalSecCollateral);

            if (htColumnMap["5030"] == null) htColumnMap.Add("5030", strHidAvPool);

            if (htColumnMap["5031"] == null) htColumnMap.Add("5031", strHidBlPool);

            if (htColumnMap["5032"] == null) htColumnMap.Add("5032", strHidFreePool);

            if (htColumnMap["5033"] == null) htColumnMap.Add("5033", strHidValuePool);

            if (htColumnMap["5034"] == null) htColumnMap.Add("5034", strHidPoolCollateralQty);

            if (htColumnMap["5035"] == null) htColumnMap.Add("5035", strHidPoolSecurityCollateral);

            if (htColumnMap["5036"] == null) htColumnMap.Add("5036", strHidPoolCollHairCutPerc);

            if (htColumnMap["5037"] == null) htColumnMap.Add("5037", strHidSARCollHairCutPerc);

            if (htColumnMap["5038"] == null) htColumnMap.Add("5038", strHidCFSHairCutPerc);

            if (htColumnMap["5039"] == null) htColumnMap.Add("5039", strHidShortSellQty);

            if (htColumnMap["5041"] == null) htColumnMap.Add("5041", strHidPoolSARHolding);

            if (htColumnMap["5042"] == null) htColumnMap.Add("5042", strHidTotalCollateralQty);

            // These four fallbacks use labels the row handler does not hide.
            if (htColumnMap["5043"] == null) htColumnMap.Add("5043", strHidBuyAveragePrice);

            if (htColumnMap["5044"] == null) htColumnMap.Add("5044", strHidIndicator);

            if (htColumnMap["5045"] == null) htColumnMap.Add("5045", strHidCurrentValue);

            if (htColumnMap["5046"] == null) htColumnMap.Add("5046", strHidMTMValue);

            // The sell-off keys map to themselves and are added unconditionally, so the header
            // handler can find them by text and GetTemplateTable's extra columns have labels.
            htColumnMap.Add("nSellOfToday", "nSellOfToday");
            htColumnMap.Add("nSellOfReceivables", "nSellOfReceivables");
            htColumnMap.Add("nSellOfDemat", "nSellOfDemat");
            htColumnMap.Add("nSellOfPOOL", "nSellOfPOOL");
        }
    }

    /// <summary>
    /// Builds the empty table passed to Reports.GetStockView as dt4Templ: the template's ids in
    /// their order, each required id it lacks appended in a fixed order, then four string sell-off
    /// columns. Unlike CreateColumnHash, it always starts from the template's own list, whatever
    /// the manager version.
    /// </summary>
    private DataTable GetTemplateTable(Template objTemplate)
    {
        DataTable dtStockTable = new DataTable();
        List<String> lstColList = new List<String>();

        strAssignedCol = objTemplate.AssignedColumns;
        strAssignedColName = objTemplate.AssignedColumnNames;
        // lstColList keeps the template's original ids, so FindColumn checks only those and not
        // the ids appended below. Example: a template of 5001|5002 keeps both, then every other
        // required id is appended after them.
        string[] strTempColList = objTemplate.AssignedColumns.Split("|".ToCharArray());

        for (int i = 0; i < strTempColList.Length; i++)
        {
            lstColList.Add(strTempColList[i]);
        }
        // Each required column the template lacks is appended exactly once, in this fixed order,
        // which sets its position in the built table.
        if (!FindColumn(lstColList, ((int)eGENTOKEN.MKTSEG).ToString()))
        {
            strAssignedCol = strAssignedCol + "|" + ((int)eGENTOKEN.MKTSEG).ToString();
            strAssignedColName = strAssignedColName + "|" + strHidExchange;
        }
        if (!FindColumn(lstColList, ((int)eGENTOKEN.TOKEN).ToString()))
        {
            strAssignedCol = strAssignedCol + "|" + ((int)eGENTOKEN.TOKEN).ToString();
            strAssignedColName = strAssignedColName + "|" + strHidToken;
        }
        if (!FindColumn(lstColList, ((int)eGENTOKEN.SERIES).ToString()))
        {
            strAssignedCol = strAssignedCol + "|" + ((int)eGENTOKEN.SERIES).ToString();
            strAssignedColName = strAssignedColName + "|" + strHidSeries;
        }
        if (!FindColumn(lstColList, ((int)eGENTOKEN.SYMBOL).ToString()))
        {
            strAssignedCol = strAssignedCol + "|" + ((int)eGENTOKEN.SYMBOL).ToString();
            strAssignedColName = strAssignedColName + "|" + strHidSymbol;
        }
        if (!FindColumn(lstColList, "5002"))
        {
            strAssignedCol += "|5002";
            strAssignedColName = strAssignedColName + "|" + strHidISIN;
        }
        if (!FindColumn(lstColList, ((int)eGENTOKEN.LTP).ToString()))
        {
            strAssignedCol = strAssignedCol + "|" + ((int)eGENTOKEN.LTP).ToString();
            strAssignedColName = strAssignedColName + "|" + strHidLTP;
        }
        if (!FindColumn(lstColList, "5003"))
        {
            strAssignedCol += "|5003";
            strAssignedColName = strAssignedColName + "|" + strHidDPAvail;
        }
        if (!FindColumn(lstColList, "5004"))
        {
            strAssignedCol += "|5004";
            strAssignedColName = strAssignedColName + "|" + strHidDPBlock;
        }
        if (!FindColumn(lstColList, "5005"))
        {
            strAssignedCol += "|5005";
            strAssignedColName = strAssignedColName + "|" + strHidDPFree;
        }
        if (!FindColumn(lstColList, "5006"))
        {
            strAssignedCol += "|5006";
            strAssignedColName = strAssignedColName + "|" + strHidDPValue;
        }
        if (!FindColumn(lstColList, "5007"))
        {
            strAssignedCol += "|5007";
            strAssignedColName = strAssignedColName + "|" + strHidRecvAvail;
        }
        if (!FindColumn(lstColList, "5008"))
        {
            strAssignedCol += "|5008";
            strAssignedColName = strAssignedColName + "|" + strHidRecvBlock;
        }
        if (!FindColumn(lstColList, "5009"))
        {
            strAssignedCol += "|5009";
            strAssignedColName = strAssignedColName + "|" + strHidRecvFree;
        }
        if (!FindColumn(lstColList, "5010"))
        {
            strAssignedCol += "|5010";
            strAssignedColName = strAssignedColName + "|" + strHidRecvValue;
        }
        if (!FindColumn(lstColList, "5011"))
        {
            strAssignedCol += "|5011";
            strAssignedColName = strAssignedColName + "|" + strHidTodayAvail;
        }
        if (!FindColumn(lstColList, "5012"))
        {
            strAssignedCol += "|5012";
            strAssignedColName = strAssignedColName + "|" + strHidTodayBlock;
        }
        if (!FindColumn(lstColList, "5013"))
        {
            strAssignedCol += "|5013";
            strAssignedColName = strAssignedColName + "|" + strHidTodayFree;
        }
        if (!FindColumn(lstColList, "5014"))
        {
            strAssignedCol += "|5014";
            strAssignedColName = strAssignedColName + "|" + strHidTodayValue;
        }
        if (!FindColumn(lstColList, "5015"))
        {
            strAssignedCol += "|5015";
            strAssignedColName = strAssignedColName + "|" + strHidTotalAvail;
        }
        if (!FindColumn(lstColList, "5016"))
        {
            strAssignedCol += "|5016";
            strAssignedColName = strAssignedColName + "|" + strHidTotalBlock;
        }
        if (!FindColumn(lstColList, "5017"))
        {
            strAssignedCol += "|5017";
            strAssignedColName = strAssignedColName + "|" + strHidTotalFree;
        }
        if (!FindColumn(lstColList, "5018"))
        {
            strAssignedCol += "|5018";
            strAssignedColName = strAssignedColName + "|" + strHidTotalValue;
        }
        if (!FindColumn(lstColList, "5019"))
        {
            strAssignedCol += "|5019";
            strAssignedColName = strAssignedColName + "|" + strHidDPCollateralQty;
        }
        if (!FindColumn(lstColList, "5020"))
        {
            strAssignedCol += "|5020";
            strAssignedColName = strAssignedColName + "|" + strHidColltarealPrice;
        }
        if (!FindColumn(lstColList, "5021"))
        {
            strAssignedCol += "|5021";
            strAssignedColName = strAssignedColName + "|" + strHidDPCollateralHairCutPerc;
        }
        if (!FindColumn(lstColList, "5022"))
        {
            strAssignedCol += "|5022";
            strAssignedColName = strAssignedColName + "|" + strHidSecurityCollateral;
        }
        if (!FindColumn(lstColList, "5023"))
        {
            strAssignedCol += "|5023";
            strAssignedColName = strAssignedColName + "|" + strHidCreditForSale;
        }
        if (!FindColumn(lstColList, "5024"))
        {
            strAssignedCol += "|5024";
            strAssignedColName = strAssignedColName + "|" + strHidSARCollateralQty;
        }
        if (!FindColumn(lstColList, "5025"))
        {
            strAssignedCol += "|5025";
            strAssignedColName = strAssignedColName + "|" + strHidSARSecurityCollateral;
        }
        if (!FindColumn(lstColList, "5026"))
        {
            strAssignedCol += "|5026";
            strAssignedColName = strAssignedColName + "|" + strHidTotalSecCollateral;
        }
        if (!FindColumn(lstColList, "5030"))
        {
            strAssignedCol += "|5030";
            strAssignedColName = strAssignedColName + "|" + strHidAvPool;
        }
        if (!FindColumn(lstColList, "5031"))
        {
            strAssignedCol += "|5031";
            strAssignedColName = strAssignedColName + "|" + strHidBlPool;
        }
        if (!FindColumn(lstColList, "5032"))
        {
            strAssignedCol += "|5032";
            strAssignedColName = strAssignedColName + "|" + strHidFreePool;
        }
        if (!FindColumn(lstColList, "5033"))
        {
            strAssignedCol += "|5033";
            strAssignedColName = strAssignedColName + "|" + strHidValuePool;
        }
        if (!FindColumn(lstColList, "5034"))
        {
            strAssignedCol += "|5034";
            strAssignedColName = strAssignedColName + "|" + strHidPoolCollateralQty;
        }
        if (!FindColumn(lstColList, "5035"))
        {
            strAssignedCol += "|5035";
            strAssignedColName = strAssignedColName + "|" + strHidPoolSecurityCollateral;
        }
        if (!FindColumn(lstColList, "5036"))
        {
            strAssignedCol += "|5036";
            strAssignedColName = strAssignedColName + "|" + strHidPoolCollHairCutPerc;
        }
        if (!FindColumn(lstColList, "5037"))
        {
            strAssignedCol += "|5037";
            strAssignedColName = strAssignedColName + "|" + strHidSARCollHairCutPerc;
        }
        if (!FindColumn(lstColList, "5038"))
        {
            strAssignedCol += "|5038";
            strAssignedColName = strAssignedColName + "|" + strHidCFSHairCutPerc;
        }
        if (!FindColumn(lstColList, "5039"))
        {
            strAssignedCol += "|5039";
            strAssignedColName = strAssignedColName + "|" + strHidShortSellQty;
        }
        if (!FindColumn(lstColList, "5041"))
        {
            strAssignedCol += "|5041";
            strAssignedColName = strAssignedColName + "|" + strHidPoolSARHolding;
        }
        if (!FindColumn(lstColList, "5042"))
        {
            strAssignedCol += "|5042";
            strAssignedColName = strAssignedColName + "|" + strHidTotalCollateralQty;
        }
        // The last four fallbacks carry labels the row handler does not hide.
        if (!FindColumn(lstColList, "5043"))
        {
            strAssignedCol += "|5043";
            strAssignedColName = strAssignedColName + "|" + strHidBuyAveragePrice;
        }
        if (!FindColumn(lstColList, "5044"))
        {
            strAssignedCol += "|5044";
            strAssignedColName = strAssignedColName + "|" + strHidIndicator;
        }
        if (!FindColumn(lstColList, "5045"))
        {
            strAssignedCol += "|5045";
            strAssignedColName = strAssignedColName + "|" + strHidCurrentValue;
        }
        if (!FindColumn(lstColList, "5046"))
        {
            strAssignedCol += "|5046";
            strAssignedColName = strAssignedColName + "|" + strHidMTMValue;
        }

        // DataColumnCollection.Add(string) creates a string column and throws
        // DuplicateNameException on a repeated name, so the template must not list an id twice.
        strTempColList = strAssignedCol.Split("|".ToCharArray());
        for (int i = 0; i < strTempColList.Length; i++)
        {
            dtStockTable.Columns.Add(strTempColList[i]);
        }

        // The sell-off columns come last; the row handler finds them by header text rather than
        // ID.
        dtStockTable.Columns.Add("nSellOfToday", typeof(string));
        dtStockTable.Columns.Add("nSellOfReceivables", typeof(string));
        dtStockTable.Columns.Add("nSellOfDemat", typeof(string));
        dtStockTable.Columns.Add("nSellOfPOOL", typeof(string));

        return dtStockTable;
    }

    /// <summary>
    /// Exact, case-sensitive membership test on the list of template ids.
    /// </summary>
    private bool FindColumn(List<String> lstColList, string strColId)
    {
        int Idx = lstColList.IndexOf(strColId);
        if (Idx == -1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Turns the header row's raw column ids into labels: each cell keeps its id in ID for later
    /// lookups, gets its label from GetColumnName, then passes through
    /// ResourceManager.GetCultureSpecificNames. A failure on any cell, such as an id missing from
    /// htColumnMap, stops the loop there and leaves later cells unlabelled.
    /// </summary>
    private void AssignColumnNames()
    {
        try
        {
            for (int colidx = 0; colidx < grdRow.Cells.Count; colidx++)
            {
                // The ID must be copied before Text is overwritten; every later column lookup in
                // the row handler matches on this ID.
                grdRow.Cells[colidx].ID = grdRow.Cells[colidx].Text;
                // GetColumnName reads htColumnMap, so CreateColumnHash must have run in this
                // request before the header binds.
                grdRow.Cells[colidx].Text = GetColumnName(grdRow.Cells[colidx].Text);
                grdRow.Cells[colidx].Text = ResourceManager.GetCultureSpecificNames(grdRow.Cells[colidx].Text);

                if (grdRow.Cells[colidx].ID == ((int)eGENTOKEN.CLOSINGPRICE).ToString())
                    grdRow.Cells[colidx].Width = Unit.Pixel(150);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("NetPositionUC", "AssignColumnNames", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Looks up a header label by column id. On mobile, columns 5015, 5016 and 5017 get short fixed
    /// labels instead. A missing id makes the Hashtable return null and ToString throw, which
    /// AssignColumnNames catches.
    /// </summary>
    private string GetColumnName(string strColId)
    {
        string strColName = string.Empty;

        if (IsMobileRequest == false)
        {
            strColName = htColumnMap[strColId].ToString();
        }
        else
        {
            if (strColId == "5015") strColName = "T. Avail";
            else if (strColId == "5016") strColName = "T. Block";
            else if (strColId == "5017") strColName = "T. Free";
            else strColName = htColumnMap[strColId].ToString();
        }
        return strColName;
    }
    #endregion
    #endregion
    /// <summary>
    /// Shows the collateral panel for the ISIN held in hidISIN, using the data Page_Load bound in
    /// this request.
    /// </summary>
    protected void btnSV_Click(object sender, EventArgs e)
    {
        try
        {
            PopulateScripDetails();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "btnSV_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Clears the scrip fields and sets every current and new collateral cell to 0 before a fresh
    /// calculation. Unlike ResetValues it leaves hidISIN and the enabled state of the new-quantity
    /// inputs alone, because PopulateScripDetails still needs the ISIN and PopulateNewCollQty sets
    /// each input's state.
    /// </summary>
    public void FillInitialValues()
    {
        try
        {
            txtISIN.Value = "";
            txtScripName.Value = "";
            txtCollateralPrice.Value = "";

            tdDPAvQty.InnerText = Convert.ToString(0);
            tdPOOLAvQty.InnerText = Convert.ToString(0);
            tdNSEAvQty.InnerText = Convert.ToString(0);
            tdBSEAvQty.InnerText = Convert.ToString(0);
            tdMCXSXAvQty.InnerText = Convert.ToString(0);
            tdDSEAvQty.InnerText = Convert.ToString(0);
            tdTotalAvQty.InnerText = Convert.ToString(0);

            tdDPBlockQty.InnerText = Convert.ToString(0);
            tdPOOLBlockQty.InnerText = Convert.ToString(0);
            tdNSEBlockQty.InnerText = Convert.ToString(0);
            tdBSEBlockQty.InnerText = Convert.ToString(0);
            tdMCXSXBlockQty.InnerText = Convert.ToString(0);
            tdDSEBlockQty.InnerText = Convert.ToString(0);
            tdTotalBlockQty.InnerText = Convert.ToString(0);

            tdDPCollQty.InnerText = Convert.ToString(0);
            tdPOOLCollQty.InnerText = Convert.ToString(0);
            tdNSECollQty.InnerText = Convert.ToString(0);
            tdBSECollQty.InnerText = Convert.ToString(0);
            tdMCXSXCollQty.InnerText = Convert.ToString(0);
            tdDSECollQty.InnerText = Convert.ToString(0);
            tdTotalCollQty.InnerText = Convert.ToString(0);

            tdDPCollBlockQty.InnerText = Convert.ToString(0);
            tdPOOLCollBlockQty.InnerText = Convert.ToString(0);
            tdNSECollBlockQty.InnerText = Convert.ToString(0);
            tdBSECollBlockQty.InnerText = Convert.ToString(0);
            tdMCXSXCollBlockQty.InnerText = Convert.ToString(0);
            tdDSECollBlockQty.InnerText = Convert.ToString(0);
            tdTotalCollBlockQty.InnerText = Convert.ToString(0);

            tdDPCollHairCut.InnerText = Convert.ToString(0);
            tdPOOLCollHairCut.InnerText = Convert.ToString(0);
            tdNSECollHairCut.InnerText = Convert.ToString(0);
            tdBSECollHairCut.InnerText = Convert.ToString(0);
            tdMCXSXCollHairCut.InnerText = Convert.ToString(0);
            tdDSECollHairCut.InnerText = Convert.ToString(0);
            tdTotalCollHairCut.InnerText = Convert.ToString(0);

            tdDPCollValue.InnerText = Convert.ToString(0);
            tdPOOLCollValue.InnerText = Convert.ToString(0);
            tdNSECollValue.InnerText = Convert.ToString(0);
            tdBSECollValue.InnerText = Convert.ToString(0);
            tdMCXSXCollValue.InnerText = Convert.ToString(0);
            tdDSECollValue.InnerText = Convert.ToString(0);
            tdTotalCollValue.InnerText = Convert.ToString(0);

            tdDPNewCollBlckQty.InnerText = Convert.ToString(0);
            tdPOOLNewCollBlckQty.InnerText = Convert.ToString(0);
            tdNSENewCollBlckQty.InnerText = Convert.ToString(0);
            tdBSENewCollBlckQty.InnerText = Convert.ToString(0);
            tdMCXSXNewCollBlckQty.InnerText = Convert.ToString(0);
            tdDSENewCollBlckQty.InnerText = Convert.ToString(0);
            tdTotalNewCollBlckQty.InnerText = Convert.ToString(0);

            tdDPNewCollValue.InnerText = Convert.ToString(0);
            tdPOOLNewCollValue.InnerText = Convert.ToString(0);
            tdNSENewCollValue.InnerText = Convert.ToString(0);
            tdBSENewCollValue.InnerText = Convert.ToString(0);
            tdMCXSXNewCollValue.InnerText = Convert.ToString(0);
            tdDSENewCollValue.InnerText = Convert.ToString(0);
            tdTotalNewCollValue.InnerText = Convert.ToString(0);

            // The scrip fields are re-enabled here; FillSummaryValues disables them again before
            // reading any data.
            txtISIN.Disabled = false;
            txtScripName.Disabled = false;
            txtCollateralPrice.Disabled = false;
            txtCollateralValue.Disabled = false;
            txtNewCollateralValue.Disabled = false;

            // The new-quantity inputs are emptied rather than zeroed; CalculateNewCollTotalQty and
            // btnApply_Click read an empty box as 0.
            txtDPNewCollQty.Value = "";
            txtPOOLNewCollQty.Value = "";
            txtNSENewCollQty.Value = "";
            txtBSENewCollQty.Value = "";
            txtMCXSXNewCollQty.Value = "";
            txtDSENewCollQty.Value = "";
            tdTotalNewCollQty.InnerText = Convert.ToString(0);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "FillInitialValue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Fills the collateral panel for one ISIN from the segment tables PopulateScripDetails sliced.
    /// DP and POOL figures come from the COMBINED row, and each exchange row is used only when
    /// present and its segment is ON for the user. It then pre-fills the new-quantity inputs,
    /// derives blocked quantities and values for both the current and proposed figures, and totals
    /// each column.
    /// </summary>
    public void FillSummaryValues(DataTable dtNSE, DataTable dtBSE, DataTable dtMCXSX, DataTable dtDSE, DataTable dtCombined)
    {
        try
        {

            // Values are kept as strings because they go straight into cell text and every helper
            // method takes and returns strings.
            string strDPAvQty = "0";
            string strPoolAvQty = "0";
            string strNSEAvQty = "0";
            string strBSEAvQty = "0";
            string strMCXSXAvQty = "0";
            string strDSEAvQty = "0";

            string strDPBlockQty = "0";
            string strPOOLBlockQty = "0";
            string strNSEBlockQty = "";
            string strBSEBlockQty = "0";
            string strMCXSXBlockQty = "0";
            string strDSEBlockQty = "0";
            string strCollBlckLogic = "0";

            string strDPCollQty = "0";
            string strPOOLCollQty = "0";
            string strNSECollQty = "0";
            string strBSECollQty = "0";
            string strMCXSXCollQty = "0";
            string strDSECollQty = "0";

            string strDPCollBlockQty = "0";
            string strPOOLCollBlockQty = "0";
            string strNSECollBlockQty = "";
            string strBSECollBlockQty = "0";
            string strMCXSXCollBlockQty = "0";
            string strDSECollBlockQty = "0";

            string strDPCollHairCutPerc = "0";
            string strPOOLCollHairCutPerc = "0";
            string strNSECollHairCutPerc = "0";
            string strBSECollHairCutPerc = "0";
            string strMCXSXCollHairCutPerc = "0";
            string strDSECollHairCutPerc = "0";

            string strDPCollValue = "0";
            string strPOOLCollValue = "0";
            string strNSECollValue = "0";
            string strBSECollValue = "0";
            string strMCXSXCollValue = "0";
            string strDSECollValue = "0";
            string strCollPrice = "";

            // The scrip fields are disabled first, so they stay disabled even when a later step
            // throws.
            txtISIN.Disabled = true;
            txtScripName.Disabled = true;
            txtCollateralPrice.Disabled = true;
            txtCollateralValue.Disabled = true;
            txtNewCollateralValue.Disabled = true;

            int intColl4BlockLogic;
            // exchangesAllowed decides which exchange columns are filled; a segment that is OFF
            // keeps its zeros even when its row exists.
            Dictionary<String, String> exchangesAllowed = SessionManager.GetLoggedinUser.ExchangesAllowed;

            // This CollateralQtyModification object is a separate type from the page class; here
            // it is used only for GetCollateralBlockLogic.
            CollateralQtyModification objColl = new CollateralQtyModification();

            DataRow drNSE;
            DataRow drBSE;
            DataRow drMCXSX;
            DataRow drDSE;
            DataRow drCombined;

            // Only the first row of each table is read; an empty exchange table yields null and
            // that exchange's cells stay at 0.
            drNSE = dtNSE.Rows.Count > 0 ? dtNSE.Rows[0] : null;
            drBSE = dtBSE.Rows.Count > 0 ? dtBSE.Rows[0] : null;
            drMCXSX = dtMCXSX.Rows.Count > 0 ? dtMCXSX.Rows[0] : null;
            drDSE = dtDSE.Rows.Count > 0 ? dtDSE.Rows[0] : null;
            // The COMBINED row is required: with no row for the ISIN, Rows[0] throws, the catch
            // logs it, and the panel keeps the zeros from FillInitialValues.
            drCombined = dtCombined.Rows[0];

            // Column 5020, which CreateColumnHash labels as the collateral price, gives the price
            // used for every value below; 5002 gives the ISIN.
            strCollPrice = drCombined["5020"].ToString();
            txtCollateralPrice.Value = strCollPrice;
            txtISIN.Value = drCombined["5002"].ToString();
            txtScripName.Value = drCombined[((int)eGENTOKEN.SYMBOL).ToString()].ToString();

            if (objUser == null)
                objUser = SessionManager.GetLoggedinUser;
            // The block logic flag picks the formula inside CalculateCollBlckQty. It is also
            // stored in hidCollBlockLogic, and the new-block calculations further down read it
            // back from there.
            intColl4BlockLogic = objColl.GetCollateralBlockLogic(objUser.UserInfo.OMConString);
            hidCollBlockLogic.Value = Convert.ToString(intColl4BlockLogic);

            // DP uses the COMBINED row's 5003, 5004, 5019 and 5021 as available, blocked,
            // collateral quantity and haircut. Example with logic 0, available 100, blocked 30,
            // collateral 50, haircut 10 and price 200: the blocked part is 50 − min(70, 50) = 0
            // and the value is 50 × 0.9 × 200 = 9000.00.
            strDPAvQty = drCombined["5003"].ToString();
            strDPBlockQty = drCombined["5004"].ToString();
            strDPCollQty = drCombined["5019"].ToString();
            strDPCollHairCutPerc = drCombined["5021"].ToString();
            strCollBlckLogic = Convert.ToString(intColl4BlockLogic);
            strDPCollBlockQty = CalculateCollBlckQty(strDPCollQty, strDPAvQty, strDPBlockQty, strCollBlckLogic);
            strDPCollValue = CalculateCollValue(strDPCollQty, strDPCollBlockQty, strDPCollHairCutPerc, strCollPrice);

            tdDPAvQty.InnerText = strDPAvQty;
            tdDPBlockQty.InnerText = strDPBlockQty;
            tdDPCollQty.InnerText = strDPCollQty;
            tdDPCollBlockQty.InnerText = strDPCollBlockQty;
            tdDPCollHairCut.InnerText = strDPCollHairCutPerc;
            tdDPCollValue.InnerText = strDPCollValue;



            // POOL follows the same steps with the COMBINED row's 5030, 5031, 5034 and 5036
            // columns.
            strPoolAvQty = drCombined["5030"].ToString();
            strPOOLBlockQty = drCombined["5031"].ToString();
            strPOOLCollQty = drCombined["5034"].ToString();
            strPOOLCollHairCutPerc = drCombined["5036"].ToString();
            strCollBlckLogic = Convert.ToString(intColl4BlockLogic);
            strPOOLCollBlockQty = CalculateCollBlckQty(strPOOLCollQty, strPoolAvQty, strPOOLBlockQty, strCollBlckLogic);
            strPOOLCollValue = CalculateCollValue(strPOOLCollQty, strPOOLCollBlockQty, strPOOLCollHairCutPerc, strCollPrice);

            tdPOOLAvQty.InnerText = strPoolAvQty;
            tdPOOLBlockQty.InnerText = strPOOLBlockQty;
            tdPOOLCollQty.InnerText = strPOOLCollQty;
            tdPOOLCollBlockQty.InnerText = strPOOLCollBlockQty;
            tdPOOLCollHairCut.InnerText = strPOOLCollHairCutPerc;
            tdPOOLCollValue.InnerText = strPOOLCollValue;

            // Each exchange uses its own row's 5007 as the available quantity and 5024 as the
            // collateral quantity, while its haircut comes from the COMBINED row's 5037.
            if (drNSE != null && exchangesAllowed[((int)eMktSegmentsIdx.NSE).ToString()] == "ON")
            {
                strNSEAvQty = drNSE["5007"].ToString();
                // The blocked figure is capped at the available one by CalculateRecvBlock, e.g.
                // available 40 with blocked 60 gives 40.
                strNSEBlockQty = CalculateRecvBlock(drNSE["5007"].ToString(), drNSE["5008"].ToString());
                strNSECollQty = drNSE["5024"].ToString();
                strNSECollHairCutPerc = drCombined["5037"].ToString();  // Come to the combined dataset
                strCollBlckLogic = Convert.ToString(intColl4BlockLogic);
                strNSECollBlockQty = CalculateCollBlckQty(strNSECollQty, strNSEAvQty, strNSEBlockQty, strCollBlckLogic);
                strNSECollValue = CalculateCollValue(strNSECollQty, strNSECollBlockQty, strNSECollHairCutPerc, strCollPrice);

                tdNSEAvQty.InnerText = strNSEAvQty;
                tdNSEBlockQty.InnerText = strNSEBlockQty;
                tdNSECollQty.InnerText = strNSECollQty;
                tdNSECollBlockQty.InnerText = strNSECollBlockQty;
                tdNSECollHairCut.InnerText = strNSECollHairCutPerc;
                tdNSECollValue.InnerText = strNSECollValue;
            }

            if (drBSE != null && exchangesAllowed[((int)eMktSegmentsIdx.BSE).ToString()] == "ON")
            {
                strBSEAvQty = drBSE["5007"].ToString();
                strBSEBlockQty = CalculateRecvBlock(drBSE["5007"].ToString(), drBSE["5008"].ToString());
                strBSECollQty = drBSE["5024"].ToString();
                strBSECollHairCutPerc = drCombined["5037"].ToString(); // Come to the combined dataset
                strCollBlckLogic = Convert.ToString(intColl4BlockLogic);
                strBSECollBlockQty = CalculateCollBlckQty(strBSECollQty, strBSEAvQty, strBSEBlockQty, strCollBlckLogic);
                strBSECollValue = CalculateCollValue(strBSECollQty, strBSECollBlockQty, strBSECollHairCutPerc, strCollPrice);

                tdBSEAvQty.InnerText = strBSEAvQty;
                tdBSEBlockQty.InnerText = strBSEBlockQty;
                tdBSECollQty.InnerText = strBSECollQty;
                tdBSECollBlockQty.InnerText = strBSECollBlockQty;
                tdBSECollHairCut.InnerText = strBSECollHairCutPerc;
                tdBSECollValue.InnerText = strBSECollValue;
            }

            if (drMCXSX != null && exchangesAllowed[((int)eMktSegmentsIdx.MSE).ToString()] == "ON")
            {
                strMCXSXAvQty = drMCXSX["5007"].ToString();
                strMCXSXBlockQty = CalculateRecvBlock(drMCXSX["5007"].ToString(), drMCXSX["5008"].ToString());
                strMCXSXCollQty = drMCXSX["5024"].ToString();
                strMCXSXCollHairCutPerc = drCombined["5037"].ToString(); // Come to the combined dataset
                strCollBlckLogic = Convert.ToString(intColl4BlockLogic);
                strMCXSXCollBlockQty = CalculateCollBlckQty(strMCXSXCollQty, strMCXSXAvQty, strMCXSXBlockQty, strCollBlckLogic);
                strMCXSXCollValue = CalculateCollValue(strMCXSXCollQty, strMCXSXCollBlockQty, strMCXSXCollHairCutPerc, strCollPrice);

                tdMCXSXAvQty.InnerText = strMCXSXAvQty;
                tdMCXSXBlockQty.InnerText = strMCXSXBlockQty;
                tdMCXSXCollQty.InnerText = strMCXSXCollQty;
                tdMCXSXCollBlockQty.InnerText = strMCXSXCollBlockQty;
                tdMCXSXCollHairCut.InnerText = strMCXSXCollHairCutPerc;
                tdMCXSXCollValue.InnerText = strMCXSXCollValue;
            }

            if (drDSE != null && exchangesAllowed[((int)eMktSegmentsIdx.DSE).ToString()] == "ON")
            {
                strDSEAvQty = drDSE["5007"].ToString();
                strDSEBlockQty = CalculateRecvBlock(drDSE["5007"].ToString(), drDSE["5008"].ToString());
                strDSECollQty = drDSE["5024"].ToString();
                strDSECollHairCutPerc = drCombined["5037"].ToString(); // Come to the combined dataset
                strCollBlckLogic = Convert.ToString(intColl4BlockLogic);
                strDSECollBlockQty = CalculateCollBlckQty(strDSECollQty, strDSEAvQty, strDSEBlockQty, strCollBlckLogic);
                strDSECollValue = CalculateCollValue(strDSECollQty, strDSECollBlockQty, strDSECollHairCutPerc, strCollPrice);

                tdDSEAvQty.InnerText = strDSEAvQty;
                tdDSEBlockQty.InnerText = strDSEBlockQty;
                tdDSECollQty.InnerText = strDSECollQty;
                tdDSECollBlockQty.InnerText = strDSECollBlockQty;
                tdDSECollHairCut.InnerText = strDSECollHairCutPerc;
                tdDSECollValue.InnerText = strDSECollValue;
            }


            // Totals are summed from the cell text just written, so exchanges that were skipped
            // contribute their 0. If any cell is not an integer, CalculateTotalQty returns 0 for
            // the whole total.
            tdTotalAvQty.InnerText = CalculateTotalQty(tdDPAvQty.InnerText, tdPOOLAvQty.InnerText, tdNSEAvQty.InnerText, tdBSEAvQty.InnerText, tdMCXSXAvQty.InnerText, tdDSEAvQty.InnerText);
            tdTotalBlockQty.InnerText = CalculateTotalQty(tdDPBlockQty.InnerText, tdPOOLBlockQty.InnerText, tdNSEBlockQty.InnerText, tdBSEBlockQty.InnerText, tdMCXSXBlockQty.InnerText, tdDSEBlockQty.InnerText);
            tdTotalCollQty.InnerText = CalculateTotalQty(tdDPCollQty.InnerText, tdPOOLCollQty.InnerText, tdNSECollQty.InnerText, tdBSECollQty.InnerText, tdMCXSXCollQty.InnerText, tdDSECollQty.InnerText);
            tdTotalCollBlockQty.InnerText = CalculateTotalQty(tdDPCollBlockQty.InnerText, tdPOOLCollBlockQty.InnerText, tdNSECollBlockQty.InnerText, tdBSECollBlockQty.InnerText, tdMCXSXCollBlockQty.InnerText, tdDSECollBlockQty.InnerText);
            // Haircut percentages are not summed; the total cell shows NA.
            tdTotalCollHairCut.InnerText = "NA";
            tdTotalCollValue.InnerText = CalculateTotalValue(tdDPCollValue.InnerText, tdPOOLCollValue.InnerText, tdNSECollValue.InnerText, tdBSECollValue.InnerText, tdMCXSXCollValue.InnerText, tdDSECollValue.InnerText);

            // Each new-quantity input is enabled and pre-filled with the current collateral
            // quantity only when its source has a positive available quantity; otherwise it is
            // disabled and stays empty.
            PopulateNewCollQty(txtDPNewCollQty, tdDPAvQty.InnerText, tdDPCollQty.InnerText);
            PopulateNewCollQty(txtPOOLNewCollQty, tdPOOLAvQty.InnerText, tdPOOLCollQty.InnerText);
            PopulateNewCollQty(txtNSENewCollQty, tdNSEAvQty.InnerText, tdNSECollQty.InnerText);
            PopulateNewCollQty(txtBSENewCollQty, tdBSEAvQty.InnerText, tdBSECollQty.InnerText);
            PopulateNewCollQty(txtMCXSXNewCollQty, tdMCXSXAvQty.InnerText, tdMCXSXCollQty.InnerText);
            PopulateNewCollQty(txtDSENewCollQty, tdDSEAvQty.InnerText, tdDSECollQty.InnerText);

            // Because the inputs start equal to the current quantities, the new totals match the
            // current ones until the user edits an input.
            tdTotalNewCollQty.InnerText = CalculateNewCollTotalQty(txtDPNewCollQty.Value, txtPOOLNewCollQty.Value, txtNSENewCollQty.Value, txtBSENewCollQty.Value, txtMCXSXNewCollQty.Value, txtDSENewCollQty.Value);


            // New blocked quantities reuse each source's displayed available and blocked figures
            // with the proposed quantity; an empty input counts as 0 inside CalculateCollBlckQty.
            tdDPNewCollBlckQty.InnerText = CalculateCollBlckQty(txtDPNewCollQty.Value, tdDPAvQty.InnerText, tdDPBlockQty.InnerText, hidCollBlockLogic.Value);
            tdPOOLNewCollBlckQty.InnerText = CalculateCollBlckQty(txtPOOLNewCollQty.Value, tdPOOLAvQty.InnerText, tdPOOLBlockQty.InnerText, hidCollBlockLogic.Value);
            tdNSENewCollBlckQty.InnerText = CalculateCollBlckQty(txtNSENewCollQty.Value, tdNSEAvQty.InnerText, tdNSEBlockQty.InnerText, hidCollBlockLogic.Value);
            tdBSENewCollBlckQty.InnerText = CalculateCollBlckQty(txtBSENewCollQty.Value, tdBSEAvQty.InnerText, tdBSEBlockQty.InnerText, hidCollBlockLogic.Value);
            tdMCXSXNewCollBlckQty.InnerText = CalculateCollBlckQty(txtMCXSXNewCollQty.Value, tdMCXSXAvQty.InnerText, tdMCXSXBlockQty.InnerText, hidCollBlockLogic.Value);
            tdDSENewCollBlckQty.InnerText = CalculateCollBlckQty(txtDSENewCollQty.Value, tdDSEAvQty.InnerText, tdDSEBlockQty.InnerText, hidCollBlockLogic.Value);


            // New values use the proposed quantity, the new blocked figure, the displayed haircut
            // and the same collateral price as the current values.
            tdDPNewCollValue.InnerText = CalculateCollValue(txtDPNewCollQty.Value, tdDPNewCollBlckQty.InnerText, tdDPCollHairCut.InnerText, strCollPrice);
            tdPOOLNewCollValue.InnerText = CalculateCollValue(txtPOOLNewCollQty.Value, tdPOOLNewCollBlckQty.InnerText, tdPOOLCollHairCut.InnerText, strCollPrice);
            tdNSENewCollValue.InnerText = CalculateCollValue(txtNSENewCollQty.Value, tdNSENewCollBlckQty.InnerText, tdNSECollHairCut.InnerText, strCollPrice);
            tdBSENewCollValue.InnerText = CalculateCollValue(txtBSENewCollQty.Value, tdBSENewCollBlckQty.InnerText, tdBSECollHairCut.InnerText, strCollPrice);
            tdMCXSXNewCollValue.InnerText = CalculateCollValue(txtMCXSXNewCollQty.Value, tdMCXSXNewCollBlckQty.InnerText, tdMCXSXCollHairCut.InnerText, strCollPrice);
            tdDSENewCollValue.InnerText = CalculateCollValue(txtDSENewCollQty.Value, tdDSENewCollBlckQty.InnerText, tdDSECollHairCut.InnerText, strCollPrice);

            tdTotalNewCollBlckQty.InnerText = CalculateTotalQty(tdDPNewCollBlckQty.InnerText, tdPOOLNewCollBlckQty.InnerText, tdNSENewCollBlckQty.InnerText, tdBSENewCollBlckQty.InnerText, tdMCXSXNewCollBlckQty.InnerText, tdDSENewCollBlckQty.InnerText);
            tdTotalNewCollValue.InnerText = CalculateTotalValue(tdDPNewCollValue.InnerText, tdPOOLNewCollValue.InnerText, tdNSENewCollValue.InnerText, tdBSENewCollValue.InnerText, tdMCXSXNewCollValue.InnerText, tdDSENewCollValue.InnerText);

            // The current collateral value is the footer total from the grid bound in this
            // request, carried in hidCollateralValue.
            txtCollateralValue.Value = hidCollateralValue.Value;
            txtNewCollateralValue.Value = (Convert.ToDouble(txtCollateralValue.Value) + Convert.ToDouble(tdTotalNewCollValue.InnerText) - Convert.ToDouble(tdTotalCollValue.InnerText)).ToString("F2");

            // Focus goes to the first enabled input in the order DP, POOL, then the exchanges.
            if (!txtDPNewCollQty.Disabled)
                txtDPNewCollQty.Focus();
            else if (!txtPOOLNewCollQty.Disabled)
                txtPOOLNewCollQty.Focus();
            else if (!txtNSENewCollQty.Disabled)
                txtNSENewCollQty.Focus();
            else if (!txtBSENewCollQty.Disabled)
                txtBSENewCollQty.Focus();
            else if (!txtMCXSXNewCollQty.Disabled)
                txtMCXSXNewCollQty.Focus();
            else if (!txtDSENewCollQty.Disabled)
                txtDSENewCollQty.Focus();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "FillSummaryValues", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Returns how much of a collateral quantity counts as blocked, as a string. With logic "0" the
    /// free quantity (available − blocked) is used first and only the rest is blocked; with any
    /// other logic it is the smaller of the blocked and collateral quantities. Non-integer input is
    /// logged and yields an empty string.
    /// </summary>
    public string CalculateCollBlckQty(string strCollQty, string strAvailQty, string strBlockQty, string strCollBlckLogic)
    {
        string strCollBlockQty = "";
            
        try
        {
            // An empty collateral quantity is read as 0; the available and blocked arguments get
            // no such default.
            if (strCollQty.Length == 0)     strCollQty = "0";

            if (strCollBlckLogic == "0")
            {
                // Example: collateral 50, available 100, blocked 80 leaves 20 free, so 50 −
                // min(20, 50) = 30 is blocked; with available 60 and blocked 30, 50 − 30 = 20.
                strCollBlockQty = Convert.ToString(Convert.ToInt32(strCollQty) - Math.Min((Convert.ToInt32(strAvailQty) - Convert.ToInt32(strBlockQty)), Convert.ToInt32(strCollQty)));
            }

            else
            {
                // Example: blocked 30 and collateral 50 give 30; blocked 80 and collateral 50 give
                // 50.
                if (Convert.ToInt32(strBlockQty) > Convert.ToInt32(strCollQty))
                    strCollBlockQty = strCollQty;
                else
                    strCollBlockQty = strBlockQty;
            }

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "CalculateCollBlckQty", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }


        return strCollBlockQty;
    }

    /// <summary>
    /// Computes (collateral − blocked) × (1 − haircut/100) × price, formatted with two decimals. An
    /// empty collateral quantity counts as 0; an empty or non-numeric other argument is logged and
    /// the result is an empty string.
    /// </summary>
    public string CalculateCollValue(string strCollQty, string strCollBlockQty, string strCollHairCut, string strCollPrice)
    {
        string strCalCulatedCollValue = "";
        try
        {
            if (strCollQty.Length == 0)
                strCollQty = "0";

            // Example: collateral 50, blocked 20, haircut 10 and price 200 give 30 × 0.9 × 200 =
            // 5400.00.
            strCalCulatedCollValue = ((Convert.ToInt32(strCollQty) - Convert.ToInt32(strCollBlockQty)) * (1 - Convert.ToDouble(strCollHairCut) / 100) * Convert.ToDouble(strCollPrice)).ToString("F2");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "CalculateCollValue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

        return strCalCulatedCollValue;

    }

    /// <summary>
    /// Adds six integer strings for the total cells. Any empty or non-integer argument makes it
    /// return "0" rather than a partial sum.
    /// </summary>
    public string CalculateTotalQty(string strDPQty, string strPOOLQty, string strNSEQty, string strBSEQty, string strMCXSXQty, string strDSEQty)
    {
        string strCalCulatedTotalQty = "0";
        try
        {

            strCalCulatedTotalQty = Convert.ToString(Convert.ToInt32(strDPQty) + Convert.ToInt32(strPOOLQty) + Convert.ToInt32(strNSEQty) + Convert.ToInt32(strBSEQty) + Convert.ToInt32(strMCXSXQty) + Convert.ToInt32(strDSEQty));
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "CalculateTotalQty", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strCalCulatedTotalQty;
    }

    /// <summary>
    /// Adds six decimal strings and formats the sum with two decimals, e.g. 9000.00 and 3600.50
    /// with four zeros give 12600.50; any unparsable argument is logged and an empty string is
    /// returned.
    /// </summary>
    public string CalculateTotalValue(string strDPValue, string strPOOLValue, string strNSEValue, string strBSEValue, string strMCXSXValue, string strDSEValue)
    {
        string strCalCulatedTotalvalue = "";

        double dbCalCulatedTotalvalue = 0;

        try
        {

            dbCalCulatedTotalvalue = Convert.ToDouble(strDPValue) + Convert.ToDouble(strPOOLValue) + Convert.ToDouble(strNSEValue) + Convert.ToDouble(strBSEValue) + Convert.ToDouble(strMCXSXValue) + Convert.ToDouble(strDSEValue);

            strCalCulatedTotalvalue = dbCalCulatedTotalvalue.ToString("F2");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "CalculateTotalValue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strCalCulatedTotalvalue;
    }

    /// <summary>
    /// Enables and pre-fills one new-quantity input when its available quantity is positive,
    /// otherwise disables it. A non-integer available quantity is logged and leaves the input as it
    /// was.
    /// </summary>
    public void PopulateNewCollQty(HtmlInputText txtNewCollQty, string strAvQty, string strCollQty)
    {
        try
        {
            if (Convert.ToInt32(strAvQty) > 0)
            {
                txtNewCollQty.Disabled = false;
                txtNewCollQty.Value = strCollQty;
            }
            else
            {
                txtNewCollQty.Disabled = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "PopulateNewCollQty", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Sums the six proposed quantities, reading each empty box as 0, e.g. 40, empty and 10
    /// contribute 50. A non-integer entry makes the whole total 0.
    /// </summary>
    public string CalculateNewCollTotalQty(string strDPNewCollQty, string strPOOLNewCollQty, string strNSENewCollQty, string strBSENewCollQty, string strMCXSXNewCollQty, string strDSENewCollQty)
    {
        string strCalCulatedTotalQty = "0";
        try
        {
            string strLocalDPNewColQty = "0";
            string strLocalPOOLNewColQty = "0";
            string strLocalNSENewColQty = "0";
            string strLocalBSENewColQty = "0";
            string strLocalMCXSXNewColQty = "0";
            string strLocalDSENewColQty = "0";


            // Only the exact empty string is defaulted; a box holding only spaces makes
            // Convert.ToInt32 throw.
            if ((strDPNewCollQty != ""))
                strLocalDPNewColQty = strDPNewCollQty;
            if (strPOOLNewCollQty != "")
                strLocalPOOLNewColQty = strPOOLNewCollQty;
            if (strNSENewCollQty != "")
                strLocalNSENewColQty = strNSENewCollQty;
            if (strBSENewCollQty != "")
                strLocalBSENewColQty = strBSENewCollQty;
            if (strMCXSXNewCollQty != "")
                strLocalMCXSXNewColQty = strMCXSXNewCollQty;
            if (strDSENewCollQty != "")
                strLocalDSENewColQty = strDSENewCollQty;
            strCalCulatedTotalQty = Convert.ToString(Convert.ToInt32(strLocalDPNewColQty) + Convert.ToInt32(strLocalPOOLNewColQty) + Convert.ToInt32(strLocalNSENewColQty) + Convert.ToInt32(strLocalBSENewColQty) + Convert.ToInt32(strLocalMCXSXNewColQty) + Convert.ToInt32(strLocalDSENewColQty));

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "CalculateNewCollTotalQty", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strCalCulatedTotalQty;
    }

    /// <summary>
    /// Sets who is recorded as initiating the change. NETNET requests, and requests without a
    /// Product, use code 9 and the logged-in user's id; other products take InitiatorCode and
    /// InitiatorId from the query string, and a missing parameter makes ToString throw, so the
    /// fields from that parameter onward keep their previous values.
    /// </summary>
    public void GetInitiatorValues()
    {
        try
        {
            if (Request.QueryString.Count > 0 && Request["Product"] != null)
            {
                if (Request["Product"].ToUpper() == "NETNET")
                {
                    if (objUser == null)
                        objUser = SessionManager.GetLoggedinUser;
                    strInitiatorCode = "9";
                    strInitiatorID = objUser.UserId;
                }
                else
                {
                    strInitiatorCode = Request.QueryString["InitiatorCode"].ToString();
                    strInitiatorID = Request.QueryString["InitiatorId"].ToString();
                }
            }
            else
            {
                if (objUser == null)
                    objUser = SessionManager.GetLoggedinUser;
                strInitiatorCode = "9";
                strInitiatorID = objUser.UserId;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "GetInitiatorValues", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Sends the edited collateral quantities for the ISIN in hidISIN, then rebinds and redraws the
    /// panel. Each input is compared with the current quantity in its cell to flag which sources
    /// changed, and the message fields are filled on a CollateralQtyModification object before
    /// SendDataToOMS sends it with the user's PGMsmqpath and manager version.
    /// </summary>
    protected void btnApply_Click(object sender, EventArgs e)
    {
        try
        {
            DataTable dt = null;
            objUser = SessionManager.GetLoggedinUser;
            string strBenificiaryID = "";
            string strPGDealerID = "";

            int intDPNewCollateralQty = 0;
            int intPOOLNewCollateralQty = 0;
            int intNSENewCollateralQty = 0;
            int intBSENewCollateralQty = 0;
            int intMCXSXNewCollateralQty = 0;
            int intDSENewCollateralQty = 0;
            // The collateral total is zeroed so the footer of the rebind below recomputes
            // hidCollateralValue instead of adding to the figure from Page_Load's bind.
            dbTotalSecurityCollateral = 0.0;


            CollateralQtyModification objColl = new CollateralQtyModification();

            // The dealer id from GetPGDealerID goes into TimeStamp1, and the beneficiary id comes
            // from the user's DP details.
            strPGDealerID = objColl.GetPGDealerID(objUser.UserInfo.WEBADMINConString, objUser.UserInfo.OMIP);
            dt = objColl.GetODINDPDetails(objUser.UserId, objUser.GroupId, objUser.UserInfo.OMConString);
            // Only the first DP details row is used; an empty result throws here and nothing is
            // sent.
            strBenificiaryID = Convert.ToString(dt.Rows[0]["nBeneficiaryAccountNumber"]);


            objColl.ManagerId = objUser.UserInfo.OMIP;
            objColl.AlphaChar = "";
            objColl.MsgCode = Convert.ToInt32(ConfigManager.COLLATERALQTYMODIFICATION_MSGCODE);
            objColl.ErrorCode = 1;
            objColl.TimeStamp1 = strPGDealerID;
            int MsgLengthIncrement = 0;
            if (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(objUser.ManagerVersion))
                MsgLengthIncrement = 2;
            else
                MsgLengthIncrement = 0;
            // MsgLength is 1146, or 1148 when the manager version is in
            // MANAGER_VERSION_INTEGRATED_10X_LIST.
            objColl.MsgLength = 1094 + 52 + MsgLengthIncrement;
            objColl.InitiatorCode = strInitiatorCode;
            objColl.DealerCode = objUser.UserCode;
            objColl.DealerId = objUser.UserId;
            objColl.GroupId = objUser.GroupId;
            // The ISIN comes from hidISIN, the same field PopulateScripDetails used to fill the
            // panel, so the change applies to the scrip on display.
            objColl.ISIN = hidISIN.Value;
            objColl.BenificiaryId = strBenificiaryID;
            objColl.InitiatorId = strInitiatorID;
            objColl.ErrorCode1 = 0;
            objColl.ErrorString = "";

            // The initiator code and id are logged before sending.
            ErrorLog.WriteLog("CollateralModification", "ApplyClick", "Initiator Code --> " + objColl.InitiatorCode + "  InitiatorID --> " + objColl.InitiatorId);

            // An empty input is sent as 0; a non-integer entry throws, the catch logs it and
            // nothing is sent.
            if (txtDPNewCollQty.Value.Length > 0)
                intDPNewCollateralQty = Convert.ToInt32(txtDPNewCollQty.Value);
            if (txtPOOLNewCollQty.Value.Length > 0)
                intPOOLNewCollateralQty = Convert.ToInt32(txtPOOLNewCollQty.Value);
            if (txtNSENewCollQty.Value.Length > 0)
                intNSENewCollateralQty = Convert.ToInt32(txtNSENewCollQty.Value);
            if (txtBSENewCollQty.Value.Length > 0)
                intBSENewCollateralQty = Convert.ToInt32(txtBSENewCollQty.Value);
            if (txtMCXSXNewCollQty.Value.Length > 0)
                intMCXSXNewCollateralQty = Convert.ToInt32(txtMCXSXNewCollQty.Value);
            if (txtDSENewCollQty.Value.Length > 0)
                intDSENewCollateralQty = Convert.ToInt32(txtDSENewCollQty.Value);

            // A source is flagged changed whenever its input differs from the displayed current
            // quantity. Example: current 50 and input 40 sets IsDPCollChange and sends 40; an
            // emptied box with current 50 also counts as a change, to 0.
            if (Convert.ToInt32(tdDPCollQty.InnerText) == intDPNewCollateralQty)
                objColl.IsDPCollChange = false;
            else
                objColl.IsDPCollChange = true;

            if (Convert.ToInt32(tdPOOLCollQty.InnerText) == intPOOLNewCollateralQty)
                objColl.IsPOOLCollChange = false;
            else
                objColl.IsPOOLCollChange = true;

            if (Convert.ToInt32(tdNSECollQty.InnerText) == intNSENewCollateralQty)
                objColl.IsNSECollChange = false;
            else
                objColl.IsNSECollChange = true;

            if (Convert.ToInt32(tdBSECollQty.InnerText) == intBSENewCollateralQty)
                objColl.IsBSECollChange = false;
            else
                objColl.IsBSECollChange = true;

            if (Convert.ToInt32(tdMCXSXCollQty.InnerText) == intMCXSXNewCollateralQty)
                objColl.IsMCXSXCollChange = false;
            else
                objColl.IsMCXSXCollChange = true;

            if (Convert.ToInt32(tdDSECollQty.InnerText) == intDSENewCollateralQty)
                objColl.IsDSECollChange = false;
            else
                objColl.IsDSECollChange = true;



            // All six new quantities are sent, changed or not, alongside the change flags.
            objColl.DPNewCollQty = intDPNewCollateralQty;
            objColl.POOLNewCollQty = intPOOLNewCollateralQty;
            objColl.NSENewCollQty = intNSENewCollateralQty;
            objColl.BSENewCollQty = intBSENewCollateralQty;
            objColl.MCXSXNewCollQty = intMCXSXNewCollateralQty;
            objColl.DSENewCollQty = intDSENewCollateralQty;

            objColl.SendDataToOMS(objUser.UserInfo.PGMsmqpath, objUser.ManagerVersion);
            // The request thread waits two seconds after sending, then rebinds the grid, which
            // refreshes dtCollateralQty and hidCollateralValue, waits another second and redraws
            // the panel. The rebind must come before PopulateScripDetails because the panel reads
            // both refreshed values.
            System.Threading.Thread.Sleep(2000);
            FTReportGridUC1.BindReportGrid(BindStockView());
            System.Threading.Thread.Sleep(1000);
            PopulateScripDetails();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "btnApply_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

    }

    /// <summary>
    /// Rebuilds the collateral panel for hidISIN: clears it, splits dtCollateralQty into one table
    /// per segment for that ISIN, and passes them to FillSummaryValues. dtCollateralQty must have
    /// been set by BindStockView earlier in this request, otherwise DefaultView throws and the
    /// panel stays cleared.
    /// </summary>
    public void PopulateScripDetails()
    {
        try
        {
            FillInitialValues();

            objUser = SessionManager.GetLoggedinUser;
            intExchange = Convert.ToInt32(ddlExchange.SelectedValue);
            DataTable dataSource = null;
            DataTable dtNSE = null;
            DataTable dtBSE = null;
            DataTable dtMCXSX = null;
            DataTable dtDSE = null;
            DataTable dtCombined = null;

            dataSource = dtCollateralQty;
            // Single quotes are doubled so the ISIN can sit inside a quoted RowFilter literal,
            // e.g. AB'C becomes AB''C.
            string strISINFilter = hidISIN.Value.Replace("'", "''");

            // Every slice reuses the same DefaultView; ToTable copies the filtered rows before the
            // next filter replaces it, so each filter must be followed by its ToTable. The view is
            // left filtered to the COMBINED row afterwards.
            DataView dv = dataSource.DefaultView;

            String filterclause = "[1] in ('NSE') and [5002] in ('" + strISINFilter + "')";
            dv.RowFilter = filterclause;
            // dtNSE is empty when the ISIN has no NSE row, which FillSummaryValues reads as no
            // data for that exchange.
            dtNSE = dv.ToTable();

            dv = dataSource.DefaultView;
            filterclause = "[1] in ('BSE') and [5002] in ('" + strISINFilter + "')";
            dv.RowFilter = filterclause;
            dtBSE = dv.ToTable();


            dv = dataSource.DefaultView;
            // The MSE rows feed the panel's MCXSX cells.
            filterclause = "[1] in ('MSE') and [5002] in ('" + strISINFilter + "')";
            dv.RowFilter = filterclause;
            dtMCXSX = dv.ToTable();

            dv = dataSource.DefaultView;
            filterclause = "[1] in ('DSE') and [5002] in ('" + strISINFilter + "')";
            dv.RowFilter = filterclause;
            dtDSE = dv.ToTable();

            dv = dataSource.DefaultView;
            // The COMBINED slice is the one FillSummaryValues requires; the other slices may be
            // empty.
            filterclause = "[1] in ('COMBINED') and [5002] in ('" + strISINFilter + "')";
            dv.RowFilter = filterclause;
            dtCombined = dv.ToTable();
            FillSummaryValues(dtNSE, dtBSE, dtMCXSX, dtDSE, dtCombined);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "PopulateScripDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

    }
    /// <summary>
    /// Returns the panel to its blank state: like FillInitialValues, but it also empties the
    /// collateral value boxes, re-enables every new-quantity input and clears hidISIN, so nothing
    /// stays selected.
    /// </summary>
    public void ResetValues()
    {
        try
        {
            txtISIN.Value = "";
            txtScripName.Value = "";
            txtCollateralPrice.Value = "";

            tdDPAvQty.InnerText = Convert.ToString(0);
            tdPOOLAvQty.InnerText = Convert.ToString(0);
            tdNSEAvQty.InnerText = Convert.ToString(0);
            tdBSEAvQty.InnerText = Convert.ToString(0);
            tdMCXSXAvQty.InnerText = Convert.ToString(0);
            tdDSEAvQty.InnerText = Convert.ToString(0);
            tdTotalAvQty.InnerText = Convert.ToString(0);

            tdDPBlockQty.InnerText = Convert.ToString(0);
            tdPOOLBlockQty.InnerText = Convert.ToString(0);
            tdNSEBlockQty.InnerText = Convert.ToString(0);
            tdBSEBlockQty.InnerText = Convert.ToString(0);
            tdMCXSXBlockQty.InnerText = Convert.ToString(0);
            tdDSEBlockQty.InnerText = Convert.ToString(0);
            tdTotalBlockQty.InnerText = Convert.ToString(0);

            tdDPCollQty.InnerText = Convert.ToString(0);
            tdPOOLCollQty.InnerText = Convert.ToString(0);
            tdNSECollQty.InnerText = Convert.ToString(0);
            tdBSECollQty.InnerText = Convert.ToString(0);
            tdMCXSXCollQty.InnerText = Convert.ToString(0);
            tdDSECollQty.InnerText = Convert.ToString(0);
            tdTotalCollQty.InnerText = Convert.ToString(0);

            tdDPCollBlockQty.InnerText = Convert.ToString(0);
            tdPOOLCollBlockQty.InnerText = Convert.ToString(0);
            tdNSECollBlockQty.InnerText = Convert.ToString(0);
            tdBSECollBlockQty.InnerText = Convert.ToString(0);
            tdMCXSXCollBlockQty.InnerText = Convert.ToString(0);
            tdDSECollBlockQty.InnerText = Convert.ToString(0);
            tdTotalCollBlockQty.InnerText = Convert.ToString(0);

            tdDPCollHairCut.InnerText = Convert.ToString(0);
            tdPOOLCollHairCut.InnerText = Convert.ToString(0);
            tdNSECollHairCut.InnerText = Convert.ToString(0);
            tdBSECollHairCut.InnerText = Convert.ToString(0);
            tdMCXSXCollHairCut.InnerText = Convert.ToString(0);
            tdDSECollHairCut.InnerText = Convert.ToString(0);
            tdTotalCollHairCut.InnerText = Convert.ToString(0);

            tdDPCollValue.InnerText = Convert.ToString(0);
            tdPOOLCollValue.InnerText = Convert.ToString(0);
            tdNSECollValue.InnerText = Convert.ToString(0);
            tdBSECollValue.InnerText = Convert.ToString(0);
            tdMCXSXCollValue.InnerText = Convert.ToString(0);
            tdDSECollValue.InnerText = Convert.ToString(0);
            tdTotalCollValue.InnerText = Convert.ToString(0);

            tdDPNewCollBlckQty.InnerText = Convert.ToString(0);
            tdPOOLNewCollBlckQty.InnerText = Convert.ToString(0);
            tdNSENewCollBlckQty.InnerText = Convert.ToString(0);
            tdBSENewCollBlckQty.InnerText = Convert.ToString(0);
            tdMCXSXNewCollBlckQty.InnerText = Convert.ToString(0);
            tdDSENewCollBlckQty.InnerText = Convert.ToString(0);
            tdTotalNewCollBlckQty.InnerText = Convert.ToString(0);

            tdDPNewCollValue.InnerText = Convert.ToString(0);
            tdPOOLNewCollValue.InnerText = Convert.ToString(0);
            tdNSENewCollValue.InnerText = Convert.ToString(0);
            tdBSENewCollValue.InnerText = Convert.ToString(0);
            tdMCXSXNewCollValue.InnerText = Convert.ToString(0);
            tdDSENewCollValue.InnerText = Convert.ToString(0);
            tdTotalNewCollValue.InnerText = Convert.ToString(0);
            tdTotalNewCollQty.InnerText = Convert.ToString(0);

            txtISIN.Disabled = false;
            txtScripName.Disabled = false;
            txtCollateralPrice.Disabled = false;
            txtCollateralValue.Disabled = false;
            txtNewCollateralValue.Disabled = false;

            txtDPNewCollQty.Value = "";
            txtPOOLNewCollQty.Value = "";
            txtNSENewCollQty.Value = "";
            txtBSENewCollQty.Value = "";
            txtMCXSXNewCollQty.Value = "";
            txtDSENewCollQty.Value = "";
            txtCollateralValue.Value = "";
            txtNewCollateralValue.Value = "";
            // The inputs are re-enabled here, whereas FillInitialValues leaves their state for
            // PopulateNewCollQty to decide.
            txtDPNewCollQty.Disabled = false;
            txtPOOLNewCollQty.Disabled = false;
            txtNSENewCollQty.Disabled = false;
            txtBSENewCollQty.Disabled = false;
            txtMCXSXNewCollQty.Disabled = false;
            txtDSENewCollQty.Disabled = false;
            // With hidISIN cleared, a later Apply or panel refresh has no scrip to work on until
            // another is chosen.
            hidISIN.Value = "";
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "ResetValues", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Returns the blocked quantity capped at the available one. If available is below blocked,
    /// diff + blocked equals available: available 40 and blocked 60 give diff −20 and −20 + 60 =
    /// 40. Otherwise the blocked string is returned unchanged, e.g. available 60 and blocked 20
    /// give 20.
    /// </summary>
    public string CalculateRecvBlock(string strRecvavail, string strRecvBlock)
    {
        string strRecvblock = "";
        try
        {
            int iRecvAvail = 0;
            int iRecvBlock = 0;
            int diff = 0;

            iRecvAvail = Convert.ToInt32(strRecvavail);
            iRecvBlock = Convert.ToInt32(strRecvBlock);
            // When no cap applies, the caller's original blocked text is returned as is, not
            // re-formatted.
            strRecvblock = strRecvBlock;

            diff = iRecvAvail - iRecvBlock;
            if (diff < 0)
            {
                strRecvblock = Convert.ToString(diff + iRecvBlock);
            }
        }
        catch (Exception ex)
        {
            // If either argument fails to parse, the result is 0 rather than the raw blocked text.
            strRecvblock = "0";
            ErrorLog.WriteLog("CollateralQtyModification.aspx", "CalculateRecvBlock", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strRecvblock;
    }
}
