// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): customer payment calls (the code holds the client but calls none).
namespace Bratalor.NetSuite2.Domain.CustomerPayment;

public interface ICustomerPaymentWebClient
{
}

public class InMemoryCustomerPaymentWebClient : ICustomerPaymentWebClient
{
}
