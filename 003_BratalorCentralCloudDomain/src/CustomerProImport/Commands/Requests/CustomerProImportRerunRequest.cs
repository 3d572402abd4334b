/*
 * The caller's rerun request. Force defaults to false, so the ten-minute lock is checked unless
 * the caller sets it to true.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

public class CustomerProImportRerunRequest : ICustomerProImportRequest, IAggregateRequest
{
    public CustomerProImportRerunRequest()
    {
        Force = false;
    }

    public bool Force { get; set; }
}
