using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Xunit;

namespace BrabeFen.Tests
{
    // One visitor of the site started by run.sh (http://127.0.0.1:8080), with its own cookies.
    public class Site
    {
        public const string Root = "http://127.0.0.1:8080";
        public const string Gateway = "http://127.0.0.1:8081";
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        public HttpResponseMessage Last { get; private set; }

        public async Task<string> Get(string path)
        {
            Last = await client.GetAsync(Root + path);
            return await Last.Content.ReadAsStringAsync();
        }

        public async Task<string> Post(string url, IEnumerable<KeyValuePair<string, string>> fields)
        {
            Last = await client.PostAsync(url.StartsWith("http") ? url : Root + url, new FormUrlEncodedContent(fields));
            return await Last.Content.ReadAsStringAsync();
        }

        // Opens the page, fills the boxes named by their IDs and clicks the button.
        public async Task<string> PostBack(string path, Dictionary<string, string> boxes, string button)
        {
            Dictionary<string, string> form = HiddenFields(await Get(path));
            foreach (var box in boxes)
                form["ctl00$MainContent$" + box.Key] = box.Value;
            form["ctl00$MainContent$" + button] = "ok";
            return await Post(path, form);
        }

        // Posts a self-submitting form of the page (the site's to the gateway, the gateway's back
        // to the site), with extra fields where given.
        public Task<string> Submit(string html, params string[] extra)
        {
            Dictionary<string, string> form = HiddenFields(html);
            for (int i = 0; i < extra.Length; i += 2)
                form[extra[i]] = extra[i + 1];
            string action = HttpUtility.HtmlDecode(Regex.Match(html, "<form[^>]*action=\"([^\"]*)\"[^>]*>(?![\\s\\S]*<form)").Groups[1].Value);
            return Post(action.StartsWith("/Route") ? Gateway + action : action, form);
        }

        // A token of an order placed straight at the gateway, with none of the payer's fields.
        public async Task<string> TokenWithoutPayer()
        {
            Last = await client.PostAsync(Gateway + "/api/Payment/GetToken", new StringContent(
                "{\"MerchantID\": \"M1\", \"TerminalID\": \"T1\", \"Amount\": 1000, \"ReturnURL\": \"" + Root + "/PaymentResult\"}"));
            return Regex.Match(await Last.Content.ReadAsStringAsync(), "\"Token\": \"(\\w+)\"").Groups[1].Value;
        }

        // Pays, or cancels, the order of a token at the gateway and brings the result to the site.
        public async Task<string> PayAtGateway(string paymentPage, string action = "Pay")
        {
            string payerPage = await Submit(paymentPage);
            Assert.Contains("CardNo", payerPage);
            return await Submit(await Submit(payerPage, "CardNo", "6037991234567890", "Action", action));
        }

        public static Dictionary<string, string> HiddenFields(string html)
        {
            return Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]*)\"(?: id=\"[^\"]*\")? value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => HttpUtility.HtmlDecode(m.Groups[2].Value));
        }

        // The value of a text box, by its ID.
        public static string Box(string html, string id)
        {
            string input = Regex.Match(html, "<input[^>]*name=\"ctl00\\$MainContent\\$" + id + "\"[^>]*>").Value;
            return HttpUtility.HtmlDecode(Regex.Match(input, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        public static string Danger(string html)
        {
            return Regex.Match(html, "<p class=\"text-danger\">([^<]*)</p>").Groups[1].Value;
        }
    }
}
