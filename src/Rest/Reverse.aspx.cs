/*
 * Reverses a payment token over REST. The merchant ID, terminal ID and trimmed token are joined
 * with commas and passed through Crypto with the key, IV and fingerprint key from the form. The
 * result is posted as JSON to the route service's /api/Payment/Reverse path. A reply with result
 * code 0 is rendered as an HTML list of its fields inside ErrorMessage. Anything else becomes an
 * exception shown there as an error paragraph, and the panel is made visible when the handler
 * ends.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using BrabeFen.Models.PaymentModels;
using BrabeFen.Properties;
using RestSharp;

namespace BrabeFen.Rest
{
    public partial class Reverse : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnReverse_Click(object sender, EventArgs e)
        {
            // A fresh Settings instance, read here only for the route service's base address.
            Properties.Settings proSetting = new Properties.Settings();
            // Crypto.Encrypt fills these through ref: ecData receives the sign data, and exMsg
            // receives the failure reason.
            string exMsg = string.Empty, ecData = string.Empty;

            try
            {
                ErrorMessage.Visible = false;
                if (IsValid)
                {
                    // The IDs are used untrimmed and the token trimmed, matching the values
                    // written to the body. For example, 100, 200 and abc sign as "100,200,abc".
                    string signData = string.Join(",", new string[] { txtMrchID.Text, txtTerminalID.Text, txtToken.Text.Trim() });
                    Crypto cc = new Crypto(txtKey.Text.Trim(), txtIV.Text.Trim(), txtFingrKey.Text.Trim());
                    // A false return turns exMsg into an exception, so it is displayed by the
                    // catch block.
                    if (!cc.Encrypt(signData, ref ecData, ref exMsg))
                    {
                        throw new Exception(exMsg);
                    }
                    // The base address here is IPGRouteSrvcURL, not the web service address.
                    var client = new RestClient(proSetting.IPGRouteSrvcURL + "/api/Payment/Reverse");
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("cache-control", "no-cache");
                    request.AddHeader("Content-Type", "application/json");
                    // Text fields go through JsonConvert.ToString to become escaped JSON strings;
                    // SignData is placed between literal quotes.
                    request.AddParameter("undefined", /*lang=json,strict*/ "{\n    \"MerchantID\": " + JsonConvert.ToString(txtMrchID.Text) + ",\n    \"TerminalID\": " + JsonConvert.ToString(txtTerminalID.Text) + ",\n    \"SignData\": \"" + ecData + "\",\n    \"Token\": " + JsonConvert.ToString(txtToken.Text.Trim()) + "\n}", ParameterType.RequestBody);
                    // Execute does not throw on HTTP or transport errors; they show up through
                    // IsSuccessful and ErrorMessage.
                    IRestResponse restResponse = client.Execute(request);

                    if (restResponse.IsSuccessful)
                    {
                        ConfReverse confReverse = JsonConvert.DeserializeObject<ConfReverse>(restResponse.Content);

                        // Only result code 0 is success; any other code raises the service's
                        // message.
                        if (confReverse.ResCod != 0)
                            throw new Exception(confReverse.Message);

                        ErrorMessage.Controls.Clear();
                        HtmlGenericControl ul = new HtmlGenericControl("ul");
                        ul.Attributes.Add("class", "text-success");
                        // Service text is HTML-encoded. Amount uses N0, e.g. 1500000 as 1,500,000
                        // under a comma-grouping culture. The null-conditionals leave the payer
                        // items blank when AppExtraInf is missing.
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
                        // Covers HTTP error statuses and requests that got no response.
                        throw new Exception(restResponse.StatusCode.ToString() + " - خطا در اتصال به سرور درگاه پرداخت - " + restResponse.ErrorMessage);
                    }
                }
                else
                {
                    // Validation failed, so the token is cleared and no request is made.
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
                // Shows the panel whichever branch ran.
                ErrorMessage.Visible = true;
            }
        }
    }
}
