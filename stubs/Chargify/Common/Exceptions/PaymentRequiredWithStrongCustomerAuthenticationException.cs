// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Common.Exceptions;

public class PaymentRequiredWithStrongCustomerAuthenticationException : Exception
{
    public PaymentRequiredWithStrongCustomerAuthenticationException() : base("The payment needs strong customer authentication.") { }
}
