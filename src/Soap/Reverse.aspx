<%@ Page Title="برگشت تراکنش - SOAP" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Reverse.aspx.cs" Inherits="BrabeFen.Soap.Reverse" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>برگشت تراکنش - SOAP</h2>
    <p>شماره پذیرنده: <asp:TextBox runat="server" ID="txtMrchID" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtMrchID" Display="Dynamic" CssClass="text-danger" ErrorMessage="شماره پذیرنده را وارد کنید." /></p>
    <p>شماره پایانه: <asp:TextBox runat="server" ID="txtTerminalID" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtTerminalID" Display="Dynamic" CssClass="text-danger" ErrorMessage="شماره پایانه را وارد کنید." /></p>
    <p>نام کاربری: <asp:TextBox runat="server" ID="txtUserName" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtUserName" Display="Dynamic" CssClass="text-danger" ErrorMessage="نام کاربری را وارد کنید." /></p>
    <p>کلمه عبور: <asp:TextBox runat="server" ID="txtPSW" TextMode="Password" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtPSW" Display="Dynamic" CssClass="text-danger" ErrorMessage="کلمه عبور را وارد کنید." /></p>
    <p>توکن: <asp:TextBox runat="server" ID="txtToken" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtToken" Display="Dynamic" CssClass="text-danger" ErrorMessage="توکن را وارد کنید." /></p>
    <p><asp:Button runat="server" ID="btnReverse" Text="برگشت تراکنش" OnClick="btnReverse_Click" /></p>
    <asp:PlaceHolder runat="server" ID="ErrorMessage" Visible="false" />
</asp:Content>
