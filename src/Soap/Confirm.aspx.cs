/*
 * Confirms a payment token through a generated SOAP proxy. The proxy address is built from the web
 * service setting. A PaymentRequest carrying merchant ID, terminal ID, token, user name and
 * password is sent with empty SignData, so no Crypto step takes place. A result code of 0 is shown
 * as an HTML list of the returned fields inside ErrorMessage. Any other code, or any exception
 * from the call, is shown there as an error paragraph, and the panel is made visible in every
 * case.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using BrabeFen.TeltazoIPGRouteService;
using BrabeFen.Properties;

namespace BrabeFen.Soap
{
    public partial class Confirm : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }


        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            BrabeFen.Properties.Settings proSetting = new BrabeFen.Properties.Settings();
            BrabeFen.TeltazoIPGRouteService.TeltazoIPGRouteService srvIPGRoute = new BrabeFen.TeltazoIPGRouteService.TeltazoIPGRouteService();
            // TrimEnd removes every trailing slash before the page name is added, so a base
            // address ending in one or more slashes still yields exactly one separator.
            srvIPGRoute.Url = proSetting.IPGWebSrvcURL.TrimEnd("/".ToCharArray()) + "/TeltazoIPGRouteService.asmx";
            // A placeholder that is replaced by the service's reply before it is read.
            BrabeFen.TeltazoIPGRouteService.ConfReverse confReverse = new TeltazoIPGRouteService.ConfReverse();
            try
            {
                ErrorMessage.Visible = false;
                if (IsValid)
                {
                    // The proxy call throws on transport errors and SOAP faults; those land in the
                    // catch block just like a nonzero result code.
                    confReverse =
                    srvIPGRoute.Confirm(new BrabeFen.TeltazoIPGRouteService.PaymentRequest()
                    {
                        MerchantID = txtMrchID.Text.Trim(),
                        Password = txtPSW.Text.Trim(),
                        TerminalID = txtTerminalID.Text.Trim(),
                        UserName = txtUserName.Text.Trim(),
                        SignData = string.Empty,
                        Token = txtToken.Text.Trim()
                    });

                    // Only result code 0 counts as success; otherwise the service's message
                    // becomes the displayed error.
                    if (confReverse.ResCod != 0)
                    {
                        throw new Exception(confReverse.Message);
                    }
                    ErrorMessage.Controls.Clear();
                    HtmlGenericControl ul = new HtmlGenericControl("ul");
                    ul.Attributes.Add("class", "text-success");
                    // Text fields are HTML-encoded because they come from the service. Amount is
                    // formatted with N0, e.g. 250000 as 250,000 under a comma-grouping culture. A
                    // null AppExtraInf leaves its four items blank instead of throwing.
                    ul.InnerHtml = "<li>" + HttpUtility.HtmlEncode(confReverse.Message) + "</li>" +
                                   "<li>شماره پذیرنده : " + HttpUtility.HtmlEncode(confReverse.MerchantID) + "</li>" +
                                   "<li>شماره پایانه : " + HttpUtility.HtmlEncode(confReverse.TerminalID) + "</li>" +
                                   "<li>شماره تراکنش : " + HttpUtility.HtmlEncode(confReverse.TransNo) + "</li>" +
                                   "<li>تاریخ تراکنش : " + HttpUtility.HtmlEncode(confReverse.TransDate) + "</li>" +
                                   "<li>مبلغ : " + confReverse.Amount.ToString("N0") + "</li>" +
                                   "<li>شماره مرجع : " + HttpUtility.HtmlEncode(confReverse.RefNo.ToString()) + "</li>" +
                                   "<li>شماره پیگیری : " + HttpUtility.HtmlEncode(confReverse.TraceNo) + "</li>" +
                                   "<li>شناسه پرداخت : " + HttpUtility.HtmlEncode(confReverse.InvoiceNo) + "</li>" +
                                   "<li>شناسه خرید : " + HttpUtility.HtmlEncode(confReverse.OrderID) + "</li>" +
                                   "<li>شماره کارت : " + HttpUtility.HtmlEncode(confReverse.CardNo) + "</li>" +
                                   "<li>اطلاعات اضافی : " + HttpUtility.HtmlEncode(confReverse.ExtraInf) + "</li>" +
                                   "<li>نام پرداخت کننده : " + HttpUtility.HtmlEncode(confReverse.AppExtraInf?.PayerNm) + "</li>" +
                                   "<li>موبایل پرداخت کننده : " + HttpUtility.HtmlEncode(confReverse.AppExtraInf?.PayerMobile) + "</li>" +
                                   "<li>ایمیل پرداخت کننده : " + HttpUtility.HtmlEncode(confReverse.AppExtraInf?.PayerEmail) + "</li>" +
                                   "<li>توضیحات : " + HttpUtility.HtmlEncode(confReverse.AppExtraInf?.Descr) + "</li>" +
                                   "<li>توکن : " + HttpUtility.HtmlEncode(confReverse.Token) + "</li>";
                    ErrorMessage.Controls.Add(ul);
                }
                else
                {
                    // Validation failed, so the token is cleared and the service is not called.
                    txtToken.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.Controls.Clear();
                HtmlGenericControl pEx = new HtmlGenericControl("p");
                // InnerText encodes the message, so it renders as plain text.
                pEx.InnerText = ex.Message;
                pEx.Attributes.Add("class", "text-danger");
                ErrorMessage.Controls.Add(pEx);
            }
            finally
            {
                // Always shows the panel, whichever branch ran.
                ErrorMessage.Visible = true;
            }
        }
    }
}
