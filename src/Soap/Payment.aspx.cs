/*
 * Hands the browser on to the payment route using plain credentials. User name, password, merchant
 * ID, terminal ID and token go into a field map with empty SignData. The markup that
 * Tools.pubFunPreparePOSTForm builds for the route service's /Route/Payment address is then
 * appended to the page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using BrabeFen.Properties;

namespace BrabeFen.Soap
{
    public partial class Payment : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnConnectToShaparak_Click(object sender, EventArgs e)
        {
            try
            {
                FailureText.Text = string.Empty;
                ErrorMessage.Visible = false;

                if (IsValid)
                {
                    Dictionary<string, string> postData = new Dictionary<string, string>()
                    {
                        { "UserName", txtUserName.Text.Trim() },
                        { "Password", txtPSW.Text.Trim() },
                        { "MerchantID", txtMrchID.Text.Trim() },
                        { "TerminalID", txtTerminalID.Text.Trim() },
                        { "Token", txtToken.Text.Trim() },
                        { "SignData", string.Empty }
                    };
                    // Added as the page's last control, so it renders after the existing content.
                    // Any exception is shown in FailureText.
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
