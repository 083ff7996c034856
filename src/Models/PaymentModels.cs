namespace BrabeFen.Models.PaymentModels
{
    // The gateway's answer to Confirm and Reverse: the transaction's fields, in the JSON shape of the
    // SOAP service's message.
    public class ConfReverse : TeltazoIPGRouteService.ConfReverse
    {
    }
}
