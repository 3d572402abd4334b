/*
 * Carries no data, because the request type alone selects the mark-dirty handler.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests
{
    public class AccountMetricMarkDirtyRequest : IAccountMetricRequest
    {
      
    }
}
