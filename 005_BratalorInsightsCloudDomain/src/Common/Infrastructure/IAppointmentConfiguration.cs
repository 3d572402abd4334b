/*
 * Configuration contract exposing a single read-only decimal fee percentage for appointments.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IAppointmentConfiguration
    {
        decimal BratalorFeePercentage { get; }
    }
}
