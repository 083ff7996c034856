<%@ Page Title="پرداخت - REST" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Payment.aspx.cs" Inherits="BrabeFen.Rest.Payment" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>پرداخت - REST</h2>
    <asp:PlaceHolder runat="server" ID="ErrorMessage" Visible="false">
        <p class="text-danger"><asp:Literal runat="server" ID="FailureText" /></p>
    </asp:PlaceHolder>
    <p>شماره پذیرنده: <asp:TextBox runat="server" ID="txtMrchID" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtMrchID" Display="Dynamic" CssClass="text-danger" ErrorMessage="شماره پذیرنده را وارد کنید." /></p>
    <p>شماره پایانه: <asp:TextBox runat="server" ID="txtTerminalID" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtTerminalID" Display="Dynamic" CssClass="text-danger" ErrorMessage="شماره پایانه را وارد کنید." /></p>
    <p>کلید: <asp:TextBox runat="server" ID="txtKey" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtKey" Display="Dynamic" CssClass="text-danger" ErrorMessage="کلید را وارد کنید." /></p>
    <p>IV: <asp:TextBox runat="server" ID="txtIV" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtIV" Display="Dynamic" CssClass="text-danger" ErrorMessage="IV را وارد کنید." /></p>
    <p>کلید اثر انگشت: <asp:TextBox runat="server" ID="txtFingrKey" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtFingrKey" Display="Dynamic" CssClass="text-danger" ErrorMessage="کلید اثر انگشت را وارد کنید." /></p>
    <p>توکن: <asp:TextBox runat="server" ID="txtToken" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtToken" Display="Dynamic" CssClass="text-danger" ErrorMessage="توکن را وارد کنید." /></p>
    <p><asp:Button runat="server" ID="btnConnectToShaparak" Text="پرداخت" OnClick="btnConnectToShaparak_Click" /></p>
</asp:Content>
