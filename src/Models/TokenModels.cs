namespace BrabeFen.Models.TokenModels
{
    // The JSON shapes of the REST messages are those of the SOAP service's messages.

    // The payer's fields that travel with an order.
    public class AppExtraInf : TeltazoIPGRouteService.AppExtraInf
    {
    }

    // The gateway's answer to GetToken.
    public class TokenResponse : TeltazoIPGRouteService.TokenResponse
    {
    }
}
