/*
 * Empty request that selects the remove handler; the record to delete comes from the command's
 * identifier.
 */
using ZettaVision.CloudCore.Domain.Requests;
using ZettaVision.CloudCore.Domain.RuleValidation;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests
{
    public class AccountMonthMetricRemoveRequest : IAccountMonthMetricRequest, IAggregateRequest
    {
    }
}
