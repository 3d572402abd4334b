/*
 * A removal request for a system month metric that carries no data.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;

public class SystemMonthMetricRemoveRequest : ISystemMonthMetricRequest
{
}
