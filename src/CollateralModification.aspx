<%@ Page Language="C#" AutoEventWireup="true" Inherits="CollateralModification" %>
<%@ Register Assembly="CollateralModification" Namespace="FTWebControl" TagPrefix="ft" %>
<%@ Register Src="~/UserControls/PopupHeader.ascx" TagName="PopupHeader" TagPrefix="uc" %>
<%@ Register Src="~/UserControls/FTReportGridUC.ascx" TagName="FTReportGridUC" TagPrefix="uc" %>
<%@ Register Src="~/UserControls/PageMenuMUC.ascx" TagName="PageMenuMUC" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Collateral Modification</title>
    <%= strCSS %>
    <script type="text/javascript">
        function GetFilteredStockView(strISIN) {
            document.getElementById('hidISIN').value = strISIN;
            document.getElementById('btnSV').click();
        }
    </script>
</head>
<body>
    <form id="frmStockView" runat="server">
        <uc:PopupHeader ID="PopupHeader1" runat="server" />
        <div class="filters">
            Exchange <asp:DropDownList ID="ddlExchange" runat="server" />
            ISIN <input type="text" id="txtISINCode" runat="server" />
            Symbol <input type="text" id="txtSymbol" runat="server" />
            <ft:FTWebButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
            <ft:FTWebButton ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
            <ft:FTWebLabel ID="lblMessage" runat="server" CssClass="message" />
        </div>
        <uc:FTReportGridUC ID="FTReportGridUC1" runat="server" />
        <div id="ocDiv" runat="server">
            <fieldset>
                <legend><ft:FTWebLiteral ID="legend" runat="server" Text="Collateral Details" /></legend>
                ISIN <input type="text" id="txtISIN" runat="server" />
                <ft:FTWebLiteral ID="FTWebLiteral1" runat="server" Text="Scrip Name" /> <input type="text" id="txtScripName" runat="server" />
                <ft:FTWebLiteral ID="FTWebLiteral2" runat="server" Text="Collateral Price" /> <input type="text" id="txtCollateralPrice" runat="server" />
                <table id="tblOldColl" runat="server" class="grid">
                    <tr>
                        <th></th>
                        <th><ft:FTWebLiteral ID="FTWebLiteral3" runat="server" Text="DP" /></th>
                        <th><ft:FTWebLiteral ID="FTWebLiteral4" runat="server" Text="POOL" /></th>
                        <th><ft:FTWebLiteral ID="FTWebLiteral5" runat="server" Text="NSE" /></th>
                        <th><ft:FTWebLiteral ID="FTWebLiteral6" runat="server" Text="BSE" /></th>
                        <th><ft:FTWebLiteral ID="FTWebLiteral7" runat="server" Text="MCXSX" /></th>
                        <th><ft:FTWebLiteral ID="FTWebLiteral8" runat="server" Text="DSE" /></th>
                        <th><ft:FTWebLiteral ID="FTWebLiteral9" runat="server" Text="Total" /></th>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral10" runat="server" Text="Available Qty" /></td>
                        <td id="tdDPAvQty" runat="server">0</td><td id="tdPOOLAvQty" runat="server">0</td><td id="tdNSEAvQty" runat="server">0</td><td id="tdBSEAvQty" runat="server">0</td><td id="tdMCXSXAvQty" runat="server">0</td><td id="tdDSEAvQty" runat="server">0</td><td id="tdTotalAvQty" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral11" runat="server" Text="Blocked Qty" /></td>
                        <td id="tdDPBlockQty" runat="server">0</td><td id="tdPOOLBlockQty" runat="server">0</td><td id="tdNSEBlockQty" runat="server">0</td><td id="tdBSEBlockQty" runat="server">0</td><td id="tdMCXSXBlockQty" runat="server">0</td><td id="tdDSEBlockQty" runat="server">0</td><td id="tdTotalBlockQty" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral12" runat="server" Text="Collateral Qty" /></td>
                        <td id="tdDPCollQty" runat="server">0</td><td id="tdPOOLCollQty" runat="server">0</td><td id="tdNSECollQty" runat="server">0</td><td id="tdBSECollQty" runat="server">0</td><td id="tdMCXSXCollQty" runat="server">0</td><td id="tdDSECollQty" runat="server">0</td><td id="tdTotalCollQty" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral13" runat="server" Text="Collateral Blocked Qty" /></td>
                        <td id="tdDPCollBlockQty" runat="server">0</td><td id="tdPOOLCollBlockQty" runat="server">0</td><td id="tdNSECollBlockQty" runat="server">0</td><td id="tdBSECollBlockQty" runat="server">0</td><td id="tdMCXSXCollBlockQty" runat="server">0</td><td id="tdDSECollBlockQty" runat="server">0</td><td id="tdTotalCollBlockQty" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral14" runat="server" Text="Haircut %" /></td>
                        <td id="tdDPCollHairCut" runat="server">0</td><td id="tdPOOLCollHairCut" runat="server">0</td><td id="tdNSECollHairCut" runat="server">0</td><td id="tdBSECollHairCut" runat="server">0</td><td id="tdMCXSXCollHairCut" runat="server">0</td><td id="tdDSECollHairCut" runat="server">0</td><td id="tdTotalCollHairCut" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral15" runat="server" Text="Collateral Value" /></td>
                        <td id="tdDPCollValue" runat="server">0</td><td id="tdPOOLCollValue" runat="server">0</td><td id="tdNSECollValue" runat="server">0</td><td id="tdBSECollValue" runat="server">0</td><td id="tdMCXSXCollValue" runat="server">0</td><td id="tdDSECollValue" runat="server">0</td><td id="tdTotalCollValue" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral16" runat="server" Text="New Coll Qty" /></td>
                        <td><input type="text" id="txtDPNewCollQty" runat="server" size="8" /></td>
                        <td><input type="text" id="txtPOOLNewCollQty" runat="server" size="8" /></td>
                        <td><input type="text" id="txtNSENewCollQty" runat="server" size="8" /></td>
                        <td><input type="text" id="txtBSENewCollQty" runat="server" size="8" /></td>
                        <td><input type="text" id="txtMCXSXNewCollQty" runat="server" size="8" /></td>
                        <td><input type="text" id="txtDSENewCollQty" runat="server" size="8" /></td>
                        <td id="tdTotalNewCollQty" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral17" runat="server" Text="New Coll Blocked Qty" /></td>
                        <td id="tdDPNewCollBlckQty" runat="server">0</td><td id="tdPOOLNewCollBlckQty" runat="server">0</td><td id="tdNSENewCollBlckQty" runat="server">0</td><td id="tdBSENewCollBlckQty" runat="server">0</td><td id="tdMCXSXNewCollBlckQty" runat="server">0</td><td id="tdDSENewCollBlckQty" runat="server">0</td><td id="tdTotalNewCollBlckQty" runat="server">0</td>
                    </tr>
                    <tr>
                        <td><ft:FTWebLiteral ID="FTWebLiteral18" runat="server" Text="New Coll Value" /></td>
                        <td id="tdDPNewCollValue" runat="server">0</td><td id="tdPOOLNewCollValue" runat="server">0</td><td id="tdNSENewCollValue" runat="server">0</td><td id="tdBSENewCollValue" runat="server">0</td><td id="tdMCXSXNewCollValue" runat="server">0</td><td id="tdDSENewCollValue" runat="server">0</td><td id="tdTotalNewCollValue" runat="server">0</td>
                    </tr>
                </table>
                <ft:FTWebLiteral ID="FTWebLiteral19" runat="server" Text="Collateral Value" /> <input type="text" id="txtCollateralValue" runat="server" />
                <ft:FTWebLabel ID="FTWebLabel1" runat="server" Text="New Collateral Value" /> <input type="text" id="txtNewCollateralValue" runat="server" />
                <ft:FTWebButton ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
            </fieldset>
        </div>
        <uc:PageMenuMUC ID="PUC1" runat="server" />
        <input type="hidden" id="hidExchAllowed" runat="server" />
        <input type="hidden" id="hidISIN" runat="server" />
        <input type="hidden" id="hidCollBlockLogic" runat="server" />
        <input type="hidden" id="hidCollateralValue" runat="server" />
        <ft:FTWebButton ID="btnSV" runat="server" Text="SV" OnClick="btnSV_Click" style="display:none" />
    </form>
</body>
</html>
