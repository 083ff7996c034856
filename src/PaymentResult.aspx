<%@ Page Title="نتیجه پرداخت" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" Inherits="BrabeFen.PaymentResult" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>نتیجه پرداخت</h2>
    <p runat="server" id="ErrorMessage"></p>
    <p>شماره پذیرنده: <asp:TextBox runat="server" ID="txtMrchID" ReadOnly="true" /></p>
    <p>شماره پایانه: <asp:TextBox runat="server" ID="txtTerminalID" ReadOnly="true" /></p>
    <p>شناسه پرداخت: <asp:TextBox runat="server" ID="txtPayID" ReadOnly="true" /></p>
    <p>شناسه خرید: <asp:TextBox runat="server" ID="txtOrderID" ReadOnly="true" /></p>
    <p>نام پرداخت کننده: <asp:TextBox runat="server" ID="txtPayerNm" ReadOnly="true" /></p>
    <p>موبایل پرداخت کننده: <asp:TextBox runat="server" ID="txtPayerMobile" ReadOnly="true" /></p>
    <p>ایمیل پرداخت کننده: <asp:TextBox runat="server" ID="txtPayerEmail" ReadOnly="true" /></p>
    <p>توضیحات: <asp:TextBox runat="server" ID="txtDescr" ReadOnly="true" /></p>
    <p>اطلاعات اضافی: <asp:TextBox runat="server" ID="txtExtraInf" ReadOnly="true" /></p>
    <p>توکن: <asp:TextBox runat="server" ID="txtToken" ReadOnly="true" /></p>
</asp:Content>
