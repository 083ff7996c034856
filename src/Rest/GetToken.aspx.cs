/*
 * Requests a payment token over REST. It takes the form's merchant, terminal, amount, date,
 * extra-info and payment-ID fields, adds a fresh order ID and a return address built from the
 * current request, and makes comma-joined sign data. That sign data is passed through Crypto with
 * the form's key material, and everything is posted as JSON to /api/Payment/GetToken. A reply with
 * result code 0 puts the token into txtToken. Every failure clears the token box and shows the
 * message in FailureText.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using BrabeFen.Models.TokenModels;
using BrabeFen.Properties;
using RestSharp;

namespace BrabeFen.Rest
{
    public partial class GetToken : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnGetToken_Click(object sender, EventArgs e)
        {
            Properties.Settings proSetting = new Properties.Settings();
            string ecData = string.Empty, exMsg = string.Empty;
            string retURL = string.Empty;

            try
            {
                // Earlier results are reset first, so a rejected or failing click never leaves a
                // previous token or message on the page.
                FailureText.Text = string.Empty;
                ErrorMessage.Visible = false;
                txtToken.Text = string.Empty;

                if (IsValid)
                {
                    Crypto cc = new Crypto(txtKey.Text.Trim(), txtIV.Text.Trim(), txtFingrKey.Text.Trim());

                    // Authority keeps a non-default port, while Host drops it. The port is kept
                    // for any local request and for a remote plain-HTTP request not on port 80;
                    // otherwise only the host is used. For example, a local request on port 5000
                    // gives a return address with :5000, while a remote HTTPS request on port 8443
                    // gives one without a port.
                    if (HttpContext.Current.Request.IsLocal || (!HttpContext.Current.Request.IsLocal && !HttpContext.Current.Request.IsSecureConnection && HttpContext.Current.Request.Url.Port != 80))
                    {
                        retURL = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Authority + "/PaymentResult";
                    }
                    else
                        retURL = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host + "/PaymentResult";
                    // Payer details are serialized to a JSON object that is inserted raw into the
                    // body, so AppExtraInf travels as a nested object rather than as a string.
                    string AppExtraInf = JsonConvert.SerializeObject(new AppExtraInf()
                    {
                        Descr = txtDscr.Text.Trim(),
                        PayerEmail = txtPayerEmail.Text.Trim(),
                        PayerMobile = txtPayerMobile.Text.Trim(),
                        PayerNm = txtPayerNm.Text.Trim(),
                        PayerIP = Request.GetClientIP(GetLan: false)
                    });
                    // A new GUID for each click. The same value goes into both the sign data and
                    // the body.
                    string OrderID = Guid.NewGuid().ToString();
                    // The eight fields are signed in this order, and each must match what the body
                    // sends. An amount typed as 1,500,000 is signed and sent as 1500000.
                    string signData = string.Join(",",
                                                    new string[] { txtMrchID.Text,
                                                        txtTerminalID.Text,
                                                        txtAmount.Text.Trim().Replace(",", ""),
                                                        txtDocDate.Text.Trim(),
                                                        OrderID,
                                                        retURL,
                                                        txtExtraInfo.Text.Trim(),
                                                        txtPayID.Text.Trim()
                                                    });
                    // On failure, exMsg carries the reason to the catch block.
                    if (!cc.Encrypt(signData, ref ecData, ref exMsg))
                    {
                        throw new Exception(exMsg);
                    }

                    var client = new RestClient(proSetting.IPGWebSrvcURL + "/api/Payment/GetToken");
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("cache-control", "no-cache");
                    request.AddHeader("Content-Type", "application/json");
                    // Amount is written as a bare JSON number, so after comma removal the field
                    // must hold a valid JSON number for the body to parse. The other text fields
                    // go through JsonConvert.ToString to become quoted, escaped strings.
                    request.AddParameter("undefined", /*lang=json,strict*/ "{\r\n    \"MerchantID\": " + JsonConvert.ToString(txtMrchID.Text) +
                                                                                ",\r\n    \"TerminalID\": " + JsonConvert.ToString(txtTerminalID.Text) +
                                                                                ",\r\n    \"SignData\": \"" + ecData +
                                                                                "\",\r\n    \"Amount\": " + txtAmount.Text.Trim().Replace(",", "") +
                                                                                ",\r\n    \"DocDate\": " + JsonConvert.ToString(txtDocDate.Text.Trim()) +
                                                                                ",\r\n    \"OrderID\": \"" + OrderID +
                                                                                "\",\r\n    \"ReturnURL\": \"" + retURL +
                                                                                "\",\r\n    \"ExtraInf\": " + JsonConvert.ToString(txtExtraInfo.Text.Trim()) +
                                                                                ",\r\n    \"InvoiceNo\": " + JsonConvert.ToString(txtPayID.Text.Trim()) +
                                                                                ",\r\n    \"AppExtraInf\": " + AppExtraInf +
                                                                                "\r\n}", ParameterType.RequestBody);
                    // Execute reports transport and HTTP failures through the response rather than
                    // by throwing.
                    IRestResponse restResponse = client.Execute(request);

                    if (restResponse.IsSuccessful)
                    {
                        TokenResponse trResult = JsonConvert.DeserializeObject<TokenResponse>(restResponse.Content);
                        // Only result code 0 yields a token. Any other code is turned into an
                        // exception carrying the service's message.
                        if (trResult.ResCod == 0)
                        {
                            txtToken.Text = trResult.Token;
                        }
                        else
                        {
                            throw new Exception(trResult.Message);
                        }
                    }
                    else
                    {
                        // Reached for an HTTP error status or when no response arrived. The text
                        // joins the status code, a fixed message and RestSharp's error text.
                        throw new Exception(restResponse.StatusCode.ToString() + " - خطا در اتصال به سرور درگاه پرداخت - " + restResponse.ErrorMessage);
                    }
                }
                else
                {
                    txtToken.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // There is no finally block here: the error panel is shown only on failure and
                // stays hidden after a successful call.
                FailureText.Text = ex.Message;
                ErrorMessage.Visible = true;
                txtToken.Text = string.Empty;
            }
        }
    }
}
