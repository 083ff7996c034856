/*
 * Runs the token, payment, confirm and reverse pages of one flow against the running site.
 * Subclasses supply the folder, the amount and the credential boxes. Each test starts its own Site
 * visitor. Helpers fill a page's boxes and click its button; for paid tokens they also carry the
 * payment form to the gateway and back. The same four tests run once for Soap and once for Rest,
 * and the Rest subclass adds a check of SignData and of a bad key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace BrabeFen.Tests
{
    // The pages of one flow, Soap/ or Rest/, through the started site and gateway stand-in.
    public abstract class PaymentFlowTests
    {
        /// <summary>
        /// First segment of each page path; for example "Soap" gives /Soap/GetToken.
        /// </summary>
        protected abstract string Kind { get; }
        /// <summary>
        /// Entered as text with thousands separators, and Confirm's list is expected to show it
        /// back exactly as typed.
        /// </summary>
        protected abstract string Amount { get; }
        /// <summary>
        /// Subclasses build a new dictionary on each call, so helpers can add boxes to it without
        /// affecting later calls.
        /// </summary>
        protected abstract Dictionary<string, string> Credentials();

        private Dictionary<string, string> Credentials(string token)
        {
            var boxes = Credentials();
            boxes["txtToken"] = token;
            return boxes;
        }

        protected Task<string> GetToken(Site site, string amount, Dictionary<string, string> boxes = null)
        {
            // Boxes passed in by a caller, such as a bad key, are kept, and only the order fields
            // are added on top of them.
            boxes = boxes ?? Credentials();
            boxes["txtAmount"] = amount;
            boxes["txtPayID"] = "INV-7";
            boxes["txtDocDate"] = "1403/01/01";
            boxes["txtExtraInfo"] = "extra";
            boxes["txtPayerNm"] = "علی";
            boxes["txtPayerMobile"] = "09120000000";
            boxes["txtPayerEmail"] = "a@b.c";
            boxes["txtDscr"] = "desc";
            // The path has no .aspx, so the request goes through the extensionless routing.
            return site.PostBack("/" + Kind + "/GetToken", boxes, "btnGetToken");
        }

        protected Task<string> PaymentForm(Site site, string token)
        {
            // The answer is the self-submitting form that PayAtGateway posts onward.
            return site.PostBack("/" + Kind + "/Payment", Credentials(token), "btnConnectToShaparak");
        }

        // Clicks the button of the Confirm or Reverse page for the token.
        private Task<string> Transaction(Site site, string page, string token)
        {
            // Button IDs follow the page name; for example Confirm gives btnConfirm.
            return site.PostBack("/" + Kind + "/" + page, Credentials(token), "btn" + page);
        }

        private async Task<string> PaidToken(Site site, bool payer = true)
        {
            // With payer false, the token comes from an order placed straight at the gateway, so
            // later lists show empty payer fields.
            string token = payer ? Site.Box(await GetToken(site, Amount), "txtToken") : await site.TokenWithoutPayer();
            // The token counts as paid only once the round trip through the gateway has ended.
            await site.PayAtGateway(await PaymentForm(site, token));
            return token;
        }

        [Fact]
        public async Task GetTokenShowsANewTokenEachTimeOrTheGatewaysRefusal()
        {
            var site = new Site();
            // Two orders in a row must get two distinct, non-empty tokens.
            string first = Site.Box(await GetToken(site, Amount), "txtToken");
            string second = Site.Box(await GetToken(site, Amount), "txtToken");
            Assert.NotEqual("", first);
            Assert.NotEqual("", second);
            Assert.NotEqual(first, second);

            // An amount of 0 must be refused: the danger paragraph shows the refusal text and the
            // token box stays empty.
            string refused = await GetToken(site, "0");
            Assert.Equal("مبلغ باید بیشتر از صفر باشد", Site.Danger(refused));
            Assert.Equal("", Site.Box(refused, "txtToken"));
        }

        [Fact]
        public async Task PaymentPostsToTheGatewayAndPayingLandsOnPaymentResult()
        {
            var site = new Site();
            string token = Site.Box(await GetToken(site, Amount), "txtToken");
            string form = await PaymentForm(site, token);
            // The form posts to the gateway's /Route/Payment and carries the token as a hidden
            // field.
            Assert.Contains("action=\"" + Site.Gateway + "/Route/Payment\"", form);
            Assert.Equal(token, Site.HiddenFields(form)["Token"]);

            string result = await site.PayAtGateway(form);
            // After paying, the gateway's self-submitting form brings the visitor back to
            // /PaymentResult, shown in the success style.
            Assert.Equal("/PaymentResult", site.Last.RequestMessage.RequestUri.AbsolutePath);
            Assert.Contains("class=\"text-success\"", result);
            // The result page echoes the order's GetToken fields back into its boxes, compared
            // here pair by pair in this order.
            Assert.Equal(new[] { "M1", "T1", "INV-7", "extra", "علی", "09120000000", "a@b.c", "desc", token },
                new[] { "txtMrchID", "txtTerminalID", "txtPayID", "txtExtraInf", "txtPayerNm", "txtPayerMobile", "txtPayerEmail", "txtDescr", "txtToken" }
                .Select(id => Site.Box(result, id)));

            token = Site.Box(await GetToken(site, Amount), "txtToken");
            // Cancelling a second order at the gateway gives the result in the danger style
            // instead.
            Assert.Contains("class=\"text-danger\"", await site.PayAtGateway(await PaymentForm(site, token), "Cancel"));
        }

        [Fact]
        public async Task ConfirmListsThePaidTransactionAndRefusesAnUnpaidOrUnknownToken()
        {
            var site = new Site();
            string html = await Transaction(site, "Confirm", await PaidToken(site));
            Assert.Contains("<ul class=\"text-success\">", html);
            Assert.Contains("<li>مبلغ : " + Amount + "</li>", html);
            Assert.Contains("<li>موبایل پرداخت کننده : 09120000000</li>", html);
            // The card 6037991234567890 paid at the gateway is listed with only its first six and
            // last four digits: 603799******7890.
            Assert.Contains("<li>شماره کارت : 603799******7890</li>", html);
            // A token ordered without payer fields still confirms, with an empty payer name in the
            // list.
            Assert.Contains("<li>نام پرداخت کننده : </li>", await Transaction(site, "Confirm", await PaidToken(site, payer: false)));

            // A token that was never paid and a made-up token each get their own refusal text.
            string unpaid = Site.Box(await GetToken(site, Amount), "txtToken");
            Assert.Equal("تراکنش پرداخت نشده است", Site.Danger(await Transaction(site, "Confirm", unpaid)));
            Assert.Equal("توکن نامعتبر است", Site.Danger(await Transaction(site, "Confirm", "unknown")));
        }

        [Fact]
        public async Task ReverseListsThePaidTransactionOnce()
        {
            var site = new Site();
            string token = await PaidToken(site);
            string html = await Transaction(site, "Reverse", token);
            Assert.Contains("<ul class=\"text-success\">", html);
            Assert.Contains("<li>شناسه پرداخت : INV-7</li>", html);
            // Reversing the same token a second time is refused.
            Assert.Equal("این درخواست قبلا انجام شده است", Site.Danger(await Transaction(site, "Reverse", token)));
            Assert.Contains("<li>توضیحات : </li>", await Transaction(site, "Reverse", await PaidToken(site, payer: false)));
        }
    }

    public class SoapTests : PaymentFlowTests
    {
        protected override string Kind => "Soap";
        protected override string Amount => "1,500,000";

        protected override Dictionary<string, string> Credentials()
        {
            return new Dictionary<string, string> { { "txtMrchID", "M1" }, { "txtTerminalID", "T1" }, { "txtUserName", "user" }, { "txtPSW", "pass" } };
        }
    }

    public class RestTests : PaymentFlowTests
    {
        /// <summary>
        /// Base64 of a 32-byte key and a 16-byte IV, sizes AES accepts; CryptoTests reuses both.
        /// </summary>
        public static readonly string Key = Convert.ToBase64String(new byte[32]);
        public static readonly string IV = Convert.ToBase64String(new byte[16]);

        protected override string Kind => "Rest";
        protected override string Amount => "2,000,000";

        protected override Dictionary<string, string> Credentials()
        {
            // The key, IV and fingerprint boxes take the place of the SOAP flow's user name and
            // password.
            return new Dictionary<string, string> { { "txtMrchID", "M1" }, { "txtTerminalID", "T1" }, { "txtKey", Key }, { "txtIV", IV }, { "txtFingrKey", "FP" } };
        }

        [Fact]
        public async Task RequestsAreSignedAndABadKeyShowsCryptosMessage()
        {
            var site = new Site();
            string token = Site.Box(await GetToken(site, Amount), "txtToken");
            // The payment form must carry a non-empty SignData hidden field.
            Assert.NotEqual("", Site.HiddenFields(await PaymentForm(site, token))["SignData"]);

            var boxes = Credentials();
            boxes["txtKey"] = "not a key";
            // A key that is not Base64 makes Crypto fail, and its message reaches the page's
            // danger paragraph.
            Assert.StartsWith("کلید یا IV نامعتبر است", Site.Danger(await GetToken(site, Amount, boxes)));
        }
    }
}
