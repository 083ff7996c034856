/*
 * Requests a payment token through the generated SOAP proxy, sending user name and password with
 * empty SignData instead of encrypted sign data. It builds the return address from the current
 * request, uses a fresh GUID as the order ID, and passes the payer details as an AppExtraInf
 * object. When the result code is 0, the returned token goes into txtToken. Any failure clears the
 * token and shows the message in FailureText.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using BrabeFen.TeltazoIPGRouteService;
using BrabeFen.Properties;

namespace BrabeFen.Soap
{
    public partial class GetToken : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnGetToken_Click(object sender, EventArgs e)
        {
            BrabeFen.Properties.Settings proSetting = new BrabeFen.Properties.Settings();
            BrabeFen.TeltazoIPGRouteService.TeltazoIPGRouteService srvIPGRoute = new BrabeFen.TeltazoIPGRouteService.TeltazoIPGRouteService();
            srvIPGRoute.Url = proSetting.IPGWebSrvcURL.TrimEnd("/".ToCharArray()) + "/TeltazoIPGRouteService.asmx";
            TeltazoIPGRouteService.TokenResponse trResult = new TeltazoIPGRouteService.TokenResponse();
            string retURL = string.Empty;

            try
            {
                // Earlier results are cleared up front, so a failed click leaves no stale token or
                // message.
                FailureText.Text = string.Empty;
                ErrorMessage.Visible = false;
                txtToken.Text = string.Empty;

                if (IsValid)
                {
                    // A local request, or a remote plain-HTTP request off port 80, keeps its port
                    // via Authority; otherwise Host drops it.
                    if (HttpContext.Current.Request.IsLocal || (!HttpContext.Current.Request.IsLocal && !HttpContext.Current.Request.IsSecureConnection && HttpContext.Current.Request.Url.Port != 80))
                    {
                        retURL = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Authority + "/PaymentResult";
                    }
                    else
                        retURL = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host + "/PaymentResult";

                    // Commas are stripped before Convert.ToInt64, so 1,500,000 becomes 1500000.
                    // Empty or non-numeric text throws FormatException, and a value beyond Int64
                    // throws OverflowException; both are shown through the catch block.
                    trResult = srvIPGRoute.GetToken(new BrabeFen.TeltazoIPGRouteService.GenerateToken()
                    {
                        Amount = Convert.ToInt64(txtAmount.Text.Trim().Replace(",", "")),
                        DocDate = txtDocDate.Text.Trim(),
                        ExtraInf = txtExtraInfo.Text.Trim(),
                        InvoiceNo = txtPayID.Text.Trim(),
                        MerchantID = txtMrchID.Text.Trim(),
                        OrderID = Guid.NewGuid().ToString(),
                        Password = txtPSW.Text.Trim(),
                        ReturnURL = retURL,
                        TerminalID = txtTerminalID.Text.Trim(),
                        UserName = txtUserName.Text.Trim(),
                        SignData = string.Empty,
                        AppExtraInf = new AppExtraInf()
                        {
                            Descr = txtDscr.Text.Trim(),
                            PayerEmail = txtPayerEmail.Text.Trim(),
                            PayerMobile = txtPayerMobile.Text.Trim(),
                            PayerNm = txtPayerNm.Text.Trim(),
                            PayerIP = Request.GetClientIP(GetLan: false)
                        }
                    });
                    // A nonzero result code carries no usable token, so its message is raised as
                    // the error.
                    if (trResult.ResCod != 0)
                    {
                        throw new Exception(trResult.Message);
                    }
                    txtToken.Text = trResult.Token;
                }
                else
                {
                    txtToken.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // The panel is shown only on failure; a successful call leaves it hidden.
                FailureText.Text = ex.Message;
                ErrorMessage.Visible = true;
                txtToken.Text = string.Empty;
            }
        }
    }
}
