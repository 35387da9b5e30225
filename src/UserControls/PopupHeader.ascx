<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_PopupHeader" %>
<div class="popupHeader"><%= Page.Title %></div>
