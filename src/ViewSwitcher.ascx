<%@ Control Language="C#" AutoEventWireup="true" Inherits="BrabeFen.ViewSwitcher" %>
<div id="viewSwitcher">
    نمای <%: CurrentView %> | <a href="<%: SwitchUrl %>">نمای <%: AlternateView %></a>
</div>
