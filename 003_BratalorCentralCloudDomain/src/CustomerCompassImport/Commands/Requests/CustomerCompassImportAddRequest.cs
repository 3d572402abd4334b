/*
 * Empty request that starts a new import; the handler needs only the identifier.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportAddRequest : ICustomerCompassImportRequest
{
}
