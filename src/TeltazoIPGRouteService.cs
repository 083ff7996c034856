/*
 * Calls the gateway's GetToken, Confirm and Reverse operations as document/literal SOAP messages,
 * and declares the classes those messages carry. The proxy takes its endpoint from the settings
 * when it is constructed. Each method wraps its single argument in an object array, sends it
 * through SoapHttpClientProtocol.Invoke and casts the first returned object to the answer type. A
 * token request travels as a GenerateToken and is answered by a TokenResponse. Confirm and Reverse
 * both send a PaymentRequest and get back a ConfReverse. AppExtraInf rides inside both the token
 * request and the ConfReverse answer.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

// The client proxy of the gateway's SOAP web service, in the shape that a web reference makes.
namespace BrabeFen.TeltazoIPGRouteService
{
    [WebServiceBinding(Name = "TeltazoIPGRouteServiceSoap", Namespace = Ns)]
    public class TeltazoIPGRouteService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Prefixes each SOAP action and names the namespace of the wrapped request and response
        /// elements, so it has to agree with the service's description.
        /// </summary>
        private const string Ns = "http://tempuri.org/";

        public TeltazoIPGRouteService()
        {
            // The endpoint comes from the Web.config setting rather than being fixed in the proxy.
            Url = Properties.Settings.Default.BrabeFen_TeltazoIPGRouteService_TeltazoIPGRouteService;
        }

        [SoapDocumentMethod(Ns + "GetToken", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TokenResponse GetToken(GenerateToken tokenRequest)
        {
            // Invoke returns the operation's return value at index 0, followed by any out
            // parameters, and these methods have none.
            return (TokenResponse)Invoke("GetToken", new object[] { tokenRequest })[0];
        }

        [SoapDocumentMethod(Ns + "Confirm", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ConfReverse Confirm(PaymentRequest paymentRequest)
        {
            // Confirm and Reverse share their request and answer types; only the operation name
            // sent in the message differs.
            return (ConfReverse)Invoke("Confirm", new object[] { paymentRequest })[0];
        }

        [SoapDocumentMethod(Ns + "Reverse", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ConfReverse Reverse(PaymentRequest paymentRequest)
        {
            return (ConfReverse)Invoke("Reverse", new object[] { paymentRequest })[0];
        }
    }

    // The payer's fields that travel with an order.
    public class AppExtraInf
    {
        public string PayerNm { get; set; }
        public string PayerMobile { get; set; }
        public string PayerEmail { get; set; }
        public string Descr { get; set; }
        public string PayerIP { get; set; }
    }

    public class GenerateToken
    {
        public string MerchantID { get; set; }
        public string TerminalID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SignData { get; set; }
        /// <summary>
        /// A whole number, so an amount typed as text has to be parsed to a long before it is sent.
        /// </summary>
        public long Amount { get; set; }
        public string DocDate { get; set; }
        public string OrderID { get; set; }
        public string ReturnURL { get; set; }
        public string ExtraInf { get; set; }
        public string InvoiceNo { get; set; }
        public AppExtraInf AppExtraInf { get; set; }
    }

    // The gateway's answer to GetToken.
    public class TokenResponse
    {
        public int ResCod { get; set; }
        public string Message { get; set; }
        public string Token { get; set; }
    }

    public class PaymentRequest
    {
        public string MerchantID { get; set; }
        public string TerminalID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SignData { get; set; }
        /// <summary>
        /// The token from a GetToken answer, naming the order to confirm or reverse.
        /// </summary>
        public string Token { get; set; }
    }

    // The gateway's answer to Confirm and Reverse: the transaction's fields.
    public class ConfReverse
    {
        public int ResCod { get; set; }
        public string Message { get; set; }
        public string MerchantID { get; set; }
        public string TerminalID { get; set; }
        public string TransNo { get; set; }
        public string TransDate { get; set; }
        public long Amount { get; set; }
        public long RefNo { get; set; }
        public string TraceNo { get; set; }
        public string InvoiceNo { get; set; }
        public string OrderID { get; set; }
        public string CardNo { get; set; }
        public string ExtraInf { get; set; }
        public AppExtraInf AppExtraInf { get; set; }
        public string Token { get; set; }
    }
}
