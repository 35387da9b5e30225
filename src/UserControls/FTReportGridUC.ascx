<%@ Control Language="C#" AutoEventWireup="true" Inherits="FTReportGridUC" %>
<div class="gridTools">
    <asp:ImageButton ID="imgExport" runat="server" ImageUrl="~/Images/export.gif" AlternateText="Export to Excel" ToolTip="Export to Excel" OnClick="imgExport_Click" />
    <asp:TextBox ID="txtEmail" runat="server" ToolTip="E-mail address" />
    <asp:ImageButton ID="imgEmail" runat="server" ImageUrl="~/Images/email.gif" AlternateText="E-mail" ToolTip="E-mail" OnClick="imgEmail_Click" />
</div>
<asp:GridView ID="gvReport" runat="server" AutoGenerateColumns="true" AllowSorting="false" AllowPaging="true" PageSize="20"
    CssClass="grid" OnRowDataBound="gvReport_RowDataBound" OnPageIndexChanging="gvReport_PageIndexChanging" />
