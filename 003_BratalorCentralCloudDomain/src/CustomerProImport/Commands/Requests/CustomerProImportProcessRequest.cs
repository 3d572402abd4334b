/*
 * Empty request type for processing an existing import.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

public class CustomerProImportProcessRequest : ICustomerProImportRequest, IAggregateRequest
{
}
