using Bratalor.Insights.Cloud.Domain.Appointment.Aggregate;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Infrastructure
{
    /// <summary>
    /// Loads and saves Appointment aggregates.
    /// </summary>
    public interface IAppointmentRepository : IAggregateRepository<AppointmentIdentifier, AppointmentAggregate, AppointmentModel>
    {
    }
}
