/*
 * Empty, because the handler fetches the totals itself from the aggregator.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests
{
    public class AccountMetricUpdateRequest : IAccountMetricRequest
    {

    }
}
