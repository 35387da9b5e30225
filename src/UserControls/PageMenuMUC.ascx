<%@ Control Language="C#" AutoEventWireup="true" Inherits="PageMenuMUC" %>
<div class="pageMenu"><asp:PlaceHolder ID="phMenu" runat="server" /></div>
