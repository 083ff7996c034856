/*
 * Hands the browser on to the payment route. The trimmed merchant ID, terminal ID and token are
 * comma-joined and passed through Crypto. The result goes with empty user name and password into a
 * field map. The markup that Tools.pubFunPreparePOSTForm builds from that map, for the route
 * service's /Route/Payment address, is then appended to the page. Errors appear in FailureText.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using BrabeFen.Models.TokenModels;
using BrabeFen.Properties;
using RestSharp;
using BrabeFen.TeltazoIPGRouteService;

namespace BrabeFen.Rest

{
    public partial class Payment : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnConnectToShaparak_Click(object sender, EventArgs e)
        {
            string signData = string.Empty, exMsg = string.Empty, ecData = string.Empty;
            try
            {
                FailureText.Text = string.Empty;
                ErrorMessage.Visible = false;
                if (IsValid)
                {
                    Crypto cc = new Crypto(txtKey.Text.Trim(), txtIV.Text.Trim(), txtFingrKey.Text.Trim());
                    signData = string.Join(",", new string[] { txtMrchID.Text.Trim(), txtTerminalID.Text.Trim(), txtToken.Text.Trim() });
                    if (!cc.Encrypt(signData, ref ecData, ref exMsg))
                    {
                        throw new Exception(exMsg);
                    }

                    // UserName and Password are sent empty; SignData carries the encrypted
                    // merchant, terminal and token string.
                    Dictionary<string, string> postData = new Dictionary<string, string>()
                    {
                        { "UserName", string.Empty },
                        { "Password", string.Empty },
                        { "MerchantID", txtMrchID.Text.Trim() },
                        { "TerminalID", txtTerminalID.Text.Trim() },
                        { "Token", txtToken.Text.Trim() },
                        { "SignData", ecData }
                        };
                    // Settings.Default supplies the route service address. The LiteralControl is
                    // added last, so its markup renders after the page's existing content.
                    this.Page.Controls.Add(new LiteralControl(BrabeFen.Tools.pubFunPreparePOSTForm(BrabeFen.Properties.Settings.Default.IPGRouteSrvcURL + "/Route/Payment", postData)));
                }
                else
                {
                    txtToken.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = ex.Message;
                ErrorMessage.Visible = true;
            }
        }
    }
}
