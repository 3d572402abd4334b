/*
 * Wraps an identifier, a month-account-metric request and an optional user id for the handler. The
 * generic constraint limits T to those request types.
 */
#nullable enable

using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;

public class MonthAccountMetricCommand<T> : AggregateCommand<MonthAccountMetricIdentifier, T> where T : IMonthAccountMetricRequest
{
    public MonthAccountMetricCommand(MonthAccountMetricIdentifier identifier, T request, string? userId = null)
        : base(identifier, request, userId)
    {
    }
}
