using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace BrabeFen.Tests
{
    public class SoapTests
    {
        private static Dictionary<string, string> Credentials(string token = null)
        {
            var boxes = new Dictionary<string, string> { { "txtMrchID", "M1" }, { "txtTerminalID", "T1" }, { "txtUserName", "user" }, { "txtPSW", "pass" } };
            if (token != null)
                boxes["txtToken"] = token;
            return boxes;
        }

        private static async Task<string> GetToken(Site site, string amount)
        {
            var boxes = Credentials();
            boxes["txtAmount"] = amount;
            boxes["txtPayID"] = "INV-7";
            boxes["txtDocDate"] = "1403/01/01";
            boxes["txtExtraInfo"] = "extra";
            boxes["txtPayerNm"] = "علی";
            boxes["txtPayerMobile"] = "09120000000";
            boxes["txtPayerEmail"] = "a@b.c";
            boxes["txtDscr"] = "desc";
            return await site.PostBack("/Soap/GetToken", boxes, "btnGetToken");
        }

        // A token whose order was paid at the gateway.
        private static async Task<string> PaidToken(Site site)
        {
            string token = Site.Box(await GetToken(site, "1,500,000"), "txtToken");
            await site.PayAtGateway(await site.PostBack("/Soap/Payment", Credentials(token), "btnConnectToShaparak"));
            return token;
        }

        [Fact]
        public async Task GetTokenShowsANewTokenEachTime()
        {
            var site = new Site();
            string first = Site.Box(await GetToken(site, "1,500,000"), "txtToken");
            string second = Site.Box(await GetToken(site, "1,500,000"), "txtToken");
            Assert.NotEqual("", first);
            Assert.NotEqual("", second);
            Assert.NotEqual(first, second);
        }

        [Fact]
        public async Task GatewayRefusalShowsInFailureText()
        {
            string html = await GetToken(new Site(), "0");
            Assert.Equal("مبلغ باید بیشتر از صفر باشد", Site.Danger(html));
            Assert.Equal("", Site.Box(html, "txtToken"));
        }

        [Fact]
        public async Task PaymentPostsToTheGatewayAndPayingLandsOnPaymentResult()
        {
            var site = new Site();
            string token = Site.Box(await GetToken(site, "1,500,000"), "txtToken");
            string form = await site.PostBack("/Soap/Payment", Credentials(token), "btnConnectToShaparak");
            Assert.Contains("action=\"" + Site.Gateway + "/Route/Payment\"", form);

            string result = await site.PayAtGateway(form);
            Assert.Equal("/PaymentResult", site.Last.RequestMessage.RequestUri.AbsolutePath);
            Assert.Contains("class=\"text-success\"", result);
            Assert.Equal(token, Site.Box(result, "txtToken"));
            Assert.Equal("M1", Site.Box(result, "txtMrchID"));
            Assert.Equal("INV-7", Site.Box(result, "txtPayID"));
            Assert.Equal("extra", Site.Box(result, "txtExtraInf"));
            Assert.Equal("علی", Site.Box(result, "txtPayerNm"));

            token = Site.Box(await GetToken(site, "1,500,000"), "txtToken");
            result = await site.PayAtGateway(await site.PostBack("/Soap/Payment", Credentials(token), "btnConnectToShaparak"), "Cancel");
            Assert.Contains("class=\"text-danger\"", result);
        }

        [Fact]
        public async Task ConfirmListsThePaidTransactionAndRefusesAnUnpaidOne()
        {
            var site = new Site();
            string html = await site.PostBack("/Soap/Confirm", Credentials(await PaidToken(site)), "btnConfirm");
            Assert.Contains("<ul class=\"text-success\">", html);
            Assert.Contains("<li>مبلغ : 1,500,000</li>", html);
            Assert.Contains("<li>نام پرداخت کننده : علی</li>", html);
            Assert.Contains("<li>شماره کارت : 603799******7890</li>", html);

            string unpaid = Site.Box(await GetToken(site, "1000"), "txtToken");
            Assert.Equal("تراکنش پرداخت نشده است", Site.Danger(await site.PostBack("/Soap/Confirm", Credentials(unpaid), "btnConfirm")));
        }

        [Fact]
        public async Task ReverseListsThePaidTransactionOnce()
        {
            var site = new Site();
            var boxes = Credentials(await PaidToken(site));
            string html = await site.PostBack("/Soap/Reverse", boxes, "btnReverse");
            Assert.Contains("<ul class=\"text-success\">", html);
            Assert.Contains("<li>شناسه پرداخت : INV-7</li>", html);
            Assert.NotEqual("", Site.Danger(await site.PostBack("/Soap/Reverse", boxes, "btnReverse")));
        }
    }
}
