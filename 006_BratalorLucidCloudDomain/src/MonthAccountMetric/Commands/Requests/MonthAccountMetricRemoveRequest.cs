/*
 * Empty request; the handler only null-checks it before deleting by identifier.
 */
#nullable enable

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;

public class MonthAccountMetricRemoveRequest : IMonthAccountMetricRequest
{
}
