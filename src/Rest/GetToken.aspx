<%@ Page Title="دریافت توکن - REST" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="GetToken.aspx.cs" Inherits="BrabeFen.Rest.GetToken" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>دریافت توکن - REST</h2>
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
    <p>مبلغ (ریال): <asp:TextBox runat="server" ID="txtAmount" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="txtAmount" Display="Dynamic" CssClass="text-danger" ErrorMessage="مبلغ (ریال) را وارد کنید." /></p>
    <p>شناسه پرداخت: <asp:TextBox runat="server" ID="txtPayID" /></p>
    <p>تاریخ سند: <asp:TextBox runat="server" ID="txtDocDate" /></p>
    <p>اطلاعات اضافی: <asp:TextBox runat="server" ID="txtExtraInfo" /></p>
    <p>نام پرداخت کننده: <asp:TextBox runat="server" ID="txtPayerNm" /></p>
    <p>موبایل پرداخت کننده: <asp:TextBox runat="server" ID="txtPayerMobile" /></p>
    <p>ایمیل پرداخت کننده: <asp:TextBox runat="server" ID="txtPayerEmail" /></p>
    <p>توضیحات: <asp:TextBox runat="server" ID="txtDscr" /></p>
    <p><asp:Button runat="server" ID="btnGetToken" Text="دریافت توکن" OnClick="btnGetToken_Click" /></p>
    <p>توکن: <asp:TextBox runat="server" ID="txtToken" /></p>
</asp:Content>
