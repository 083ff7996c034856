/*
 * Reverses a payment token through the generated SOAP proxy, sending merchant ID, terminal ID,
 * token, user name and password with empty SignData, so no Crypto step is involved. A result code
 * of 0 is rendered as an HTML list of the returned fields inside ErrorMessage. Any other code, or
 * any exception from the call, replaces that with an error paragraph, and the panel is made
 * visible in every case.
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
    public partial class Reverse : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnReverse_Click(object sender, EventArgs e)
        {
            BrabeFen.Properties.Settings proSetting = new BrabeFen.Properties.Settings();
            BrabeFen.TeltazoIPGRouteService.TeltazoIPGRouteService srvIPGRoute = new BrabeFen.TeltazoIPGRouteService.TeltazoIPGRouteService();
            // The address is taken whole from this setting, with no trimming and no page name
            // appended, so the setting itself must hold the full service address.
            srvIPGRoute.Url = proSetting.BrabeFen_TeltazoIPGRouteService_TeltazoIPGRouteService;


            try
            {
                ErrorMessage.Visible = false;
                if (IsValid)
                {
                    // The call throws on transport errors and SOAP faults, which the catch block
                    // shows like a nonzero result.
                    BrabeFen.TeltazoIPGRouteService.ConfReverse confReverse =
                    srvIPGRoute.Reverse(new BrabeFen.TeltazoIPGRouteService.PaymentRequest()
                    {
                        MerchantID = txtMrchID.Text.Trim(),
                        Password = txtPSW.Text.Trim(),
                        TerminalID = txtTerminalID.Text.Trim(),
                        UserName = txtUserName.Text.Trim(),
                        SignData = string.Empty,
                        Token = txtToken.Text.Trim()
                    });

                    // Only result code 0 is success; any other code raises the service's message.
                    if (confReverse.ResCod != 0)
                    {
                        throw new Exception(confReverse.Message);
                    }
                    ErrorMessage.Controls.Clear();
                    HtmlGenericControl ul = new HtmlGenericControl("ul");
                    ul.Attributes.Add("class", "text-success");
                    // Service text is HTML-encoded. Amount uses N0, e.g. 250000 as 250,000 under a
                    // comma-grouping culture. The null-conditionals leave the payer items blank
                    // when AppExtraInf is missing.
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
                // Shows the panel on every path, with the result list, the error paragraph or no
                // added content.
                ErrorMessage.Visible = true;
            }
        }
    }
}
