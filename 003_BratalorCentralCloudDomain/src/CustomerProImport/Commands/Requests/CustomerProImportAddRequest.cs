/*
 * Empty request that starts a new import for a customer.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

public class CustomerProImportAddRequest : ICustomerProImportRequest, IAggregateRequest
{
}
