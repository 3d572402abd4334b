/*
 * Empty import request type implementing ICustomerCompassImportRequest, carrying no data.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportProcessRequest : ICustomerCompassImportRequest
{
}
