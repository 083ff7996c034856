namespace BrabeFen.Models.TokenModels
{
    // The payer's fields that travel with an order.
    public class AppExtraInf
    {
        public string PayerNm { get; set; }
        public string PayerMobile { get; set; }
        public string PayerEmail { get; set; }
        public string Descr { get; set; }
        public string PayerIP { get; set; }
    }

    // The gateway's answer to GetToken.
    public class TokenResponse
    {
        public int ResCod { get; set; }
        public string Message { get; set; }
        public string Token { get; set; }
    }
}
