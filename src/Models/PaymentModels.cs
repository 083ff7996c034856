using BrabeFen.Models.TokenModels;

namespace BrabeFen.Models.PaymentModels
{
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
