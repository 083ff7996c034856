using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace BrabeFen.Tests
{
    public class RestTests
    {
        public static readonly string Key = Convert.ToBase64String(new byte[32]);
        public static readonly string IV = Convert.ToBase64String(new byte[16]);

        private static Dictionary<string, string> Credentials(string token = null, string key = null)
        {
            var boxes = new Dictionary<string, string> { { "txtMrchID", "M1" }, { "txtTerminalID", "T1" }, { "txtKey", key ?? Key }, { "txtIV", IV }, { "txtFingrKey", "FP" } };
            if (token != null)
                boxes["txtToken"] = token;
            return boxes;
        }

        private static async Task<string> GetToken(Site site, string amount, string key = null)
        {
            var boxes = Credentials(key: key);
            boxes["txtAmount"] = amount;
            boxes["txtPayID"] = "INV-8";
            boxes["txtDocDate"] = "1403/01/01";
            boxes["txtExtraInfo"] = "extra";
            boxes["txtPayerNm"] = "مریم";
            boxes["txtPayerMobile"] = "09350000000";
            boxes["txtPayerEmail"] = "m@b.c";
            boxes["txtDscr"] = "desc";
            return await site.PostBack("/Rest/GetToken", boxes, "btnGetToken");
        }

        private static async Task<string> PaidToken(Site site)
        {
            string token = Site.Box(await GetToken(site, "2,000,000"), "txtToken");
            await site.PayAtGateway(await site.PostBack("/Rest/Payment", Credentials(token), "btnConnectToShaparak"));
            return token;
        }

        [Fact]
        public async Task GetTokenShowsATokenOrTheReasonItCannot()
        {
            var site = new Site();
            Assert.NotEqual("", Site.Box(await GetToken(site, "2,000,000"), "txtToken"));
            Assert.Equal("مبلغ باید بیشتر از صفر باشد", Site.Danger(await GetToken(site, "0")));
            Assert.StartsWith("کلید یا IV نامعتبر است", Site.Danger(await GetToken(site, "2,000,000", "not a key")));
        }

        [Fact]
        public async Task PaymentPostsSignedFieldsAndPayingLandsOnPaymentResult()
        {
            var site = new Site();
            string token = Site.Box(await GetToken(site, "2,000,000"), "txtToken");
            string form = await site.PostBack("/Rest/Payment", Credentials(token), "btnConnectToShaparak");
            Assert.Contains("action=\"" + Site.Gateway + "/Route/Payment\"", form);
            Dictionary<string, string> fields = Site.HiddenFields(form);
            Assert.Equal(token, fields["Token"]);
            Assert.NotEqual("", fields["SignData"]);

            string result = await site.PayAtGateway(form);
            Assert.Contains("class=\"text-success\"", result);
            Assert.Equal("مریم", Site.Box(result, "txtPayerNm"));
            Assert.Equal("m@b.c", Site.Box(result, "txtPayerEmail"));
        }

        [Fact]
        public async Task ConfirmListsThePaidTransactionAndRefusesAnUnknownOne()
        {
            var site = new Site();
            string html = await site.PostBack("/Rest/Confirm", Credentials(await PaidToken(site)), "btnConfirm");
            Assert.Contains("<li>مبلغ : 2,000,000</li>", html);
            Assert.Contains("<li>موبایل پرداخت کننده : 09350000000</li>", html);
            Assert.Equal("توکن نامعتبر است", Site.Danger(await site.PostBack("/Rest/Confirm", Credentials("unknown"), "btnConfirm")));
        }

        [Fact]
        public async Task ReverseListsThePaidTransactionOnce()
        {
            var site = new Site();
            var boxes = Credentials(await PaidToken(site));
            Assert.Contains("<li>شناسه پرداخت : INV-8</li>", await site.PostBack("/Rest/Reverse", boxes, "btnReverse"));
            Assert.NotEqual("", Site.Danger(await site.PostBack("/Rest/Reverse", boxes, "btnReverse")));
        }
    }
}
