/*
 * Confirms a payment token over REST. The merchant ID, terminal ID and trimmed token are joined
 * with commas and passed through Crypto, using the key, IV and fingerprint key typed into the
 * form. The result is posted as JSON, together with the plain fields, to the web service's
 * /api/Payment/Confirm path. A reply with result code 0 is rendered as an HTML list of its fields
 * inside ErrorMessage. Any failure along the way becomes an exception whose message is shown there
 * instead, and the panel is made visible once the handler ends.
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
    public partial class Confirm : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }


        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // A fresh Settings instance, read here only for the base address of the payment web
            // service.
            Properties.Settings proSetting = new Properties.Settings();

                // Both strings are filled by Crypto.Encrypt through ref: ecData receives the
                // encrypted sign data, and exMsg receives the reason when it returns false.
                string ecData = string.Empty, exMsg = string.Empty;

            try
            {
                ErrorMessage.Visible = false;
                // IsValid reflects the page validators. When they fail, no request is sent and
                // only the token box is cleared.
                if (IsValid)
                {
                    // The merchant and terminal IDs are joined untrimmed while the token is
                    // trimmed, and the body below sends the same three values. For example, IDs
                    // 100 and 200 with token abc sign "100,200,abc".
                    string signData = string.Join(",", new string[] { txtMrchID.Text, txtTerminalID.Text, txtToken.Text.Trim() });
                    Crypto cc = new Crypto(txtKey.Text.Trim(), txtIV.Text.Trim(), txtFingrKey.Text.Trim());
                    // A false return means encryption failed. Throwing routes exMsg to the catch
                    // block, so it is shown like any service error.
                    if (!cc.Encrypt(signData, ref ecData, ref exMsg))
                    {
                        throw new Exception(exMsg);
                    }
                    var client = new RestClient(proSetting.IPGWebSrvcURL + "/api/Payment/Confirm");
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("cache-control", "no-cache");
                    request.AddHeader("Content-Type", "application/json");
                    // The JSON body is built by string concatenation, with the text fields written
                    // as escaped JSON strings. The parameter name is not used for a request body.
                    request.AddParameter("undefined", /*lang=json,strict*/ "{\n    \"MerchantID\": " + JsonConvert.ToString(txtMrchID.Text) + ",\n    \"TerminalID\": " + JsonConvert.ToString(txtTerminalID.Text) + ",\n    \"SignData\": \"" + ecData + "\",\n    \"Token\": " + JsonConvert.ToString(txtToken.Text.Trim()) + "\n}", ParameterType.RequestBody);
                    // Execute is synchronous and reports transport and HTTP failures through the
                    // response rather than by throwing, so they surface through IsSuccessful and
                    // ErrorMessage below.
                    IRestResponse restResponse = client.Execute(request);

                    if (restResponse.IsSuccessful)
                    {
                        // A transport success is not enough: only ResCod 0 counts, and any other
                        // code throws the service's Message.
                        ConfReverse confReverse = JsonConvert.DeserializeObject<ConfReverse>(restResponse.Content);

                        if (confReverse.ResCod != 0)
                            throw new Exception(confReverse.Message);

                        // Clearing first leaves only this reply's list in the panel.
                        ErrorMessage.Controls.Clear();
                        HtmlGenericControl ul = new HtmlGenericControl("ul");
                        ul.Attributes.Add("class", "text-success");
                        // Text fields from the service are HTML-encoded. Amount is formatted with
                        // N0, giving group separators and no decimals in the current culture, e.g.
                        // 1500000 as 1,500,000 under a comma-grouping culture. A null AppExtraInf
                        // leaves its four items blank instead of throwing.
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
                        // Reached for an HTTP error status or when no response arrived. The
                        // message combines the status code, a fixed text and RestSharp's error
                        // text.
                        throw new Exception(restResponse.StatusCode.ToString() + " - خطا در اتصال به سرور درگاه پرداخت - " + restResponse.ErrorMessage);
                    }
                }
                else
                {
                    // Validation failed, so the token box is emptied and nothing is posted.
                    txtToken.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.Controls.Clear();
                HtmlGenericControl pEx = new HtmlGenericControl("p");
                // InnerText encodes the message, so service text renders as plain text.
                pEx.InnerText = ex.Message;
                pEx.Attributes.Add("class", "text-danger");
                ErrorMessage.Controls.Add(pEx);
            }
            finally
            {
                // Runs on every path, so the panel shows the result list, the error paragraph or,
                // after failed validation, no added content.
                ErrorMessage.Visible = true;
            }
        }
    }
}
