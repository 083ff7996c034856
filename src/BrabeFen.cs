/*
 * An ASP.NET Web Forms site built around a payment gateway's result page. Friendly URLs are
 * registered, and PaymentResult shows the fields the gateway posts back, coloured by the result
 * code. Two master pages host the pages; SiteMaster ties a cookie token to view state in Page_Init
 * and checks it in PreLoad. GetClientIP resolves the caller's address through a chain of
 * fallbacks, and ViewSwitcher builds a link to the other of the mobile and desktop views.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Web.Configuration;
using System.Web.Routing;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Owin;
using Microsoft.Owin;
using Microsoft.AspNet.FriendlyUrls;
using Microsoft.AspNet.FriendlyUrls.Resolvers;



namespace BrabeFen
{
    public class clsVer
    {
        private static string Ver = " V_1.005.990307";
        private static string Date = " 1399/03/07";
        private static string Time = " 10:00";

        /// <summary>
        /// Trims, upper-cases and strips spaces and the "V_" prefix, so " V_1.005.990307" becomes
        /// "1.005.990307".
        /// </summary>
        public static string pubFunStrGetVersion()
        {
            return Ver.Trim().ToUpper().Replace(" ", "").Replace("V_", "");
        }
    }
    public static class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            var settings = new FriendlyUrlSettings();
            // With redirects off, requests naming the .aspx extension are served as they are
            // instead of being redirected to the extensionless URL.
            settings.AutoRedirectMode = RedirectMode.Off;
            routes.EnableFriendlyUrls(settings);
        }
    }
    public class _Default : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
                Title = "افزونه ها و ماژول های درگاه پرداخت";
        }
    }
    public class PaymentResult : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.WebControls.TextBox txtMrchID;
        protected System.Web.UI.WebControls.TextBox txtTerminalID;
        protected System.Web.UI.WebControls.TextBox txtPayID;
        protected System.Web.UI.WebControls.TextBox txtOrderID;
        protected System.Web.UI.WebControls.TextBox txtPayerNm;
        protected System.Web.UI.WebControls.TextBox txtPayerMobile;
        protected System.Web.UI.WebControls.TextBox txtPayerEmail;
        protected System.Web.UI.WebControls.TextBox txtDescr;
        protected System.Web.UI.WebControls.TextBox txtExtraInf;
        protected System.Web.UI.WebControls.TextBox txtToken;

        protected void Page_Load(object sender, EventArgs e)
        {
            Models.TokenModels.AppExtraInf AppExtraInf = null;
            try
            {
                // Only a post carrying ResCod counts as a gateway result; any other request goes
                // back to the site root.
                if (Request.Form["ResCod"] != null)
                {

                    // Runs before any field is filled, so malformed JSON jumps to the catch with
                    // every text box left empty. The null-conditionals below cover a JSON body of
                    // null.
                    AppExtraInf = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.TokenModels.AppExtraInf>(Request.Form["AppExtraInf"]);
                    // ---------------------------- Show
                    this.txtMrchID.Text = Request.Form["MerchantID"];
                    this.txtTerminalID.Text = Request.Form["TerminalID"];
                    this.txtPayID.Text = Request.Form["InvoiceNo"];
                    this.txtOrderID.Text = Request.Form["OrderID"];
                    this.txtExtraInf.Text = Request.Form["ExtraInf"];
                    this.txtToken.Text = Request.Form["Token"];

                    txtPayerNm.Text = AppExtraInf?.PayerNm ?? string.Empty;
                    txtPayerEmail.Text = AppExtraInf?.PayerEmail ?? string.Empty;
                    txtPayerMobile.Text = AppExtraInf?.PayerMobile ?? string.Empty;
                    txtDescr.Text = AppExtraInf?.Descr ?? string.Empty;

                    ErrorMessage.InnerText = Request.Form["Message"];
                    // Clears whatever class the markup gave the message, so only the result colour
                    // set below applies.
                    ErrorMessage.Attributes.Clear();
                    // A code of "0" shows green and any other number red, e.g. "-1". A code that
                    // is not a number throws FormatException and is shown through the catch.
                    if (Convert.ToInt32(Request.Form["ResCod"]) == 0)
                        ErrorMessage.Attributes.Add("class", "text-success");
                    else
                        ErrorMessage.Attributes.Add("class", "text-danger");

                }
                else
                    Response.Redirect("~/", false);
            }
            catch (Exception ex)
            {
                // A result that can't be read shows as a failure, the reason after the gateway's message.
                ErrorMessage.InnerText = (Request.Form["Message"] + " " + ex.Message).Trim();
                ErrorMessage.Attributes["class"] = "text-danger";
            }
        }
    }

    public class SiteMaster : MasterPage
    {
        /// <summary>
        /// View-state keys under which the token and user name are stored on the first load and
        /// read back on postback.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";
        /// <summary>
        /// Set in Page_Init and read in master_Page_PreLoad within the same request.
        /// </summary>
        private string _antiXsrfTokenValue;
        protected System.Web.UI.WebControls.ContentPlaceHolder Header;
        protected System.Web.UI.HtmlControls.HtmlForm frmMain;
        protected System.Web.UI.WebControls.ContentPlaceHolder MainContent;
        protected System.Web.UI.WebControls.ContentPlaceHolder foot;

        protected void Page_Init(object sender, EventArgs e)
        {
            // The code below helps to protect against XSRF attacks
            var requestCookie = this.Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            // A cookie is reused only if its value parses as a Guid; a missing or altered value
            // gets a fresh token and a new cookie.
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                // Use the Anti-XSRF token from the cookie
                _antiXsrfTokenValue = requestCookie.Value;
                // Binding ViewStateUserKey to the token makes view state posted under another
                // token fail its validation.
                this.Page.ViewStateUserKey = _antiXsrfTokenValue;
            }
            else
            {
                // Generate a new Anti-XSRF token and save to the cookie
                _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                this.Page.ViewStateUserKey = _antiXsrfTokenValue;

                var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true,
                    Value = _antiXsrfTokenValue
                };
                // The cookie is marked Secure only when forms authentication requires SSL and this
                // request actually came over HTTPS.
                if (FormsAuthentication.RequireSSL && this.Request.IsSecureConnection)
                {
                    responseCookie.Secure = true;
                }
                this.Response.Cookies.Set(responseCookie);
            }

            // Subscribed here because view state is loaded by PreLoad, which the check below
            // needs.
            this.Page.PreLoad += new EventHandler(master_Page_PreLoad);
        }

        protected void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // Set Anti-XSRF token
                this.ViewState[AntiXsrfTokenKey] = this.Page.ViewStateUserKey;
                // Anonymous users store an empty name, so the comparison on postback stays equal
                // for them.
                this.ViewState[AntiXsrfUserNameKey] = this.Context.User.Identity.Name ?? String.Empty;
            }
            else
            {
                // Validate the Anti-XSRF token
                if ((string)this.ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue
                    || (string)this.ViewState[AntiXsrfUserNameKey] != (this.Context.User.Identity.Name ?? String.Empty))
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Unnamed_LoggingOut(object sender, LoginCancelEventArgs e)
        {
            // Signs out only the OWIN cookie authentication type named "ApplicationCookie".
            Context.GetOwinContext().Authentication.SignOut("ApplicationCookie");
        }
    }
    public class Site_Mobile : System.Web.UI.MasterPage
    {
        protected System.Web.UI.WebControls.ContentPlaceHolder HeadContent;
        protected System.Web.UI.WebControls.ContentPlaceHolder Header;
        protected System.Web.UI.HtmlControls.HtmlForm frmMain;
        protected System.Web.UI.WebControls.ContentPlaceHolder FeaturedContent;
        protected System.Web.UI.WebControls.ContentPlaceHolder MainContent;
        protected System.Web.UI.WebControls.ContentPlaceHolder foot;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {

        }
    }
    public static class HttpRequestExtention
    {
        /// <summary>
        /// Looks in order at X-Forwarded-For, REMOTE_ADDR and UserHostAddress, returning the first
        /// non-empty value unchanged.
        /// </summary>
        public static string GetClientIP(this HttpRequest request, bool GetLan = false)
        {
            //------ Try BehindProxy
            string IpAddressFirst = request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            //--------- No Proxy
            if (string.IsNullOrEmpty(IpAddressFirst))
                IpAddressFirst = request.ServerVariables["REMOTE_ADDR"];

            if (string.IsNullOrEmpty(IpAddressFirst))
                IpAddressFirst = request.UserHostAddress;

            // An empty result or the IPv6 loopback "::1" is cleared so the server's own address is
            // looked up instead.
            if (string.IsNullOrEmpty(IpAddressFirst) || IpAddressFirst.Trim() == "::1")
            {
                GetLan = true;
                IpAddressFirst = string.Empty;
            }

            // This block runs only while the address is empty, so a caller's GetLan of true has no
            // effect once a request address was found.
            if (GetLan && string.IsNullOrEmpty(IpAddressFirst))
            {
                //This is for Local(LAN) Connected ID Address
                string stringHostName = System.Net.Dns.GetHostName();
                //Get Ip Host Entry
                System.Net.IPHostEntry ipHostEntries = System.Net.Dns.GetHostEntry(stringHostName);
                //Get Ip Address From The Ip Host Entry Address List
                System.Net.IPAddress[] arrIpAddress = ipHostEntries.AddressList;

                try
                {
                    // FirstOrDefault yields null when the host has no IPv4 address, and ToString
                    // then throws, moving on to the next fallback.
                    IpAddressFirst = arrIpAddress.Where(a => a.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault().ToString();
                }
                catch
                {
                    try
                    {
                        // Takes the first address of any family, such as IPv6.
                        IpAddressFirst = arrIpAddress.FirstOrDefault().ToString();
                    }
                    catch
                    {
                        try
                        {
                            // A last DNS attempt by host name before settling on the IPv4
                            // loopback.
                            arrIpAddress = System.Net.Dns.GetHostAddresses(stringHostName);
                            IpAddressFirst = arrIpAddress.FirstOrDefault().ToString();
                        }
                        catch
                        {
                            IpAddressFirst = "127.0.0.1";
                        }
                    }
                }
            }

            return IpAddressFirst;
        }
    }

    public class ViewSwitcher : System.Web.UI.UserControl
    {
        protected string CurrentView { get; private set; }
        protected string AlternateView { get; private set; }
        protected string SwitchUrl { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The two labels are both shown to the user and passed as the view value of the switch
            // route.
            bool isMobile = WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(Context));
            CurrentView = isMobile ? "موبایل" : "دسکتاپ";
            AlternateView = isMobile ? "دسکتاپ" : "موبایل";

            // Check whether the feature's route is configured; if so, build the URL to switch to the alternate view
            const string routeName = "AspNet.FriendlyUrls.SwitchView";
            RouteBase route = RouteTable.Routes[routeName];
            // If the friendly-URL switch route is not registered, the control hides itself and
            // builds no link.
            if (route == null)
            {
                Visible = false;
                return;
            }

            string switchUrl = GetRouteUrl(routeName, new { view = AlternateView, __federatedAuth = true });
            // The current raw URL is encoded into ReturnUrl, so a desktop user on /Default gets
            // ReturnUrl=%2fDefault and comes back to the same page after switching.
            switchUrl += "?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl);
            SwitchUrl = switchUrl;
        }
    }
}
