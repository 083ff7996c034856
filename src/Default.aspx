<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" Inherits="BrabeFen._Default" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1>افزونه ها و ماژول های درگاه پرداخت</h1>
    <h2>SOAP</h2>
    <ul>
        <li><a href="Soap/GetToken">دریافت توکن</a></li>
        <li><a href="Soap/Payment">پرداخت</a></li>
        <li><a href="Soap/Confirm">تایید تراکنش</a></li>
        <li><a href="Soap/Reverse">برگشت تراکنش</a></li>
    </ul>
    <h2>REST</h2>
    <ul>
        <li><a href="Rest/GetToken">دریافت توکن</a></li>
        <li><a href="Rest/Payment">پرداخت</a></li>
        <li><a href="Rest/Confirm">تایید تراکنش</a></li>
        <li><a href="Rest/Reverse">برگشت تراکنش</a></li>
    </ul>
</asp:Content>
