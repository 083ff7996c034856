/*
 * Checks behaviour shared by the whole site rather than one flow. It covers the home page links,
 * extensionless and .aspx URLs, and the mobile view switcher. It also covers the PaymentResult
 * page, view-state protection between visitors, and required-field validation. Each test uses
 * fresh Site visitors, so cookies such as the chosen view do not carry over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Xunit;

namespace BrabeFen.Tests
{
    public class SiteTests
    {
        /// <summary>
        /// Relative hrefs exactly as the home page must write them; the extension test adds Default
        /// and PaymentResult to this list.
        /// </summary>
        private static readonly string[] Pages = { "Soap/GetToken", "Soap/Payment", "Soap/Confirm", "Soap/Reverse",
            "Rest/GetToken", "Rest/Payment", "Rest/Confirm", "Rest/Reverse" };

        [Fact]
        public async Task HomePageLinksTheEightPagesAndShowsTheVersion()
        {
            string html = await new Site().Get("/");
            // Carriage returns are removed first, so the title matches whichever line ending the
            // server writes.
            Assert.Contains("<title>\n\tافزونه ها و ماژول های درگاه پرداخت\n</title>", html.Replace("\r", ""));
            foreach (string page in Pages)
                Assert.Contains("href=\"" + page + "\"", html);
            Assert.Contains("1.005.990307", html);
        }

        [Fact]
        public async Task EveryPageOpensWithAndWithoutItsExtension()
        {
            var site = new Site();
            foreach (string page in new List<string>(Pages) { "Default", "PaymentResult" })
                foreach (string url in new[] { "/" + page, "/" + page + ".aspx" })
                {
                    // Every page must load both as /Name and as /Name.aspx.
                    await site.Get(url);
                    Assert.True(site.Last.IsSuccessStatusCode, url);
                    // PaymentResult is left out of the path check because a GET of it ends on /,
                    // as the PaymentResult test shows.
                    if (page != "PaymentResult")
                        Assert.Equal(url, site.Last.RequestMessage.RequestUri.AbsolutePath);
                }
        }

        private static string SwitchLink(string html)
        {
            // Takes the first link inside the viewSwitcher div; HtmlDecode turns &amp; in its
            // query back into &.
            return HttpUtility.HtmlDecode(Regex.Match(html, "<div id=\"viewSwitcher\">[^<]*<a href=\"([^\"]*)\"").Groups[1].Value);
        }

        [Fact]
        public async Task ViewSwitcherSwitchesToTheMobileMasterAndBack()
        {
            var site = new Site();
            string desktop = await site.Get("/Soap/GetToken.aspx");
            // The viewport tag marks the mobile master: it is absent on desktop, present after
            // switching, and gone again after switching back.
            Assert.DoesNotContain("viewport", desktop);
            string mobile = await site.Get(SwitchLink(desktop));
            // The switch route stores the choice in a cookie and redirects back to the page named
            // in ReturnUrl.
            Assert.Equal("/Soap/GetToken.aspx", site.Last.RequestMessage.RequestUri.AbsolutePath);
            Assert.Contains("viewport", mobile);
            string back = await site.Get(SwitchLink(mobile));
            Assert.DoesNotContain("viewport", back);
        }

        [Fact]
        public async Task PaymentResultShowsTheGatewaysPostAndSendsAGetHome()
        {
            var site = new Site();
            await site.Get("/PaymentResult");
            // A plain GET of PaymentResult, with no posted fields, is redirected home.
            Assert.Equal("/", site.Last.RequestMessage.RequestUri.AbsolutePath);

            // AppExtraInf arrives as one JSON field, which the page spreads over the payer boxes.
            var post = new Dictionary<string, string> { { "ResCod", "0" }, { "Message", "پرداخت انجام شد" }, { "MerchantID", "M1" },
                { "TerminalID", "T1" }, { "InvoiceNo", "INV1" }, { "OrderID", "O1" }, { "ExtraInf", "X" }, { "Token", "TK" },
                { "AppExtraInf", "{\"PayerNm\":\"علی\",\"PayerMobile\":\"0912\",\"PayerEmail\":\"a@b.c\",\"Descr\":\"D\"}" } };
            string html = await site.Post("/PaymentResult", post);
            Assert.Contains("class=\"text-success\">پرداخت انجام شد</p>", html);
            Assert.Equal(new[] { "M1", "T1", "INV1", "O1", "علی", "0912", "a@b.c", "D", "X", "TK" },
                new[] { "txtMrchID", "txtTerminalID", "txtPayID", "txtOrderID", "txtPayerNm", "txtPayerMobile", "txtPayerEmail", "txtDescr", "txtExtraInf", "txtToken" }
                .Select(id => Site.Box(html, id)));

            // Only ResCod changes, 5 instead of 0, and the same message switches to the danger
            // style.
            post["ResCod"] = "5";
            Assert.Contains("class=\"text-danger\">پرداخت انجام شد</p>", await site.Post("/PaymentResult", post));
        }

        [Fact]
        public async Task PostBackWithAnotherVisitorsViewStateFails()
        {
            // Hidden fields taken from one visitor's page and posted by a second visitor with
            // other cookies must fail the anti-XSRF check with status 500.
            Dictionary<string, string> form = Site.HiddenFields(await new Site().Get("/Soap/Confirm"));
            var other = new Site();
            await other.Get("/Soap/Confirm");
            form["ctl00$MainContent$btnConfirm"] = "ok";
            string html = await other.Post("/Soap/Confirm", form);
            Assert.Equal(500, (int)other.Last.StatusCode);
            Assert.Contains("Validation of Anti-XSRF token failed.", html);
        }

        [Fact]
        public async Task EmptyRequiredFieldShowsTheValidatorAndSendsNothing()
        {
            // An empty merchant ID must bring up the validator text and leave both the token box
            // and the danger paragraph empty.
            string html = await new Site().PostBack("/Soap/GetToken", new Dictionary<string, string> { { "txtMrchID", "" }, { "txtTerminalID", "T1" },
                { "txtUserName", "u" }, { "txtPSW", "p" }, { "txtAmount", "1000" } }, "btnGetToken");
            Assert.Contains("شماره پذیرنده را وارد کنید.", html);
            Assert.Equal("", Site.Box(html, "txtToken"));
            Assert.Equal("", Site.Danger(html));
        }
    }
}
