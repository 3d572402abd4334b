/*
 * Request to rerun an import; Force starts false unless the caller sets it.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportRerunRequest : ISubscriptionLucidImportRequest
{
    public SubscriptionLucidImportRerunRequest()
    {
        Force = false;
    }

    public bool Force { get; set; }
}
