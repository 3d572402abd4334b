/*
 * Read-side storage contract for appointments: fetch one by id, or a PagedResult page for a
 * get-all query, using the same query types that IAppointmentQueryHandler accepts.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Infrastructure
{
    public interface IAppointmentReader
    {
        Task<AppointmentModel> HandleAsync(AppointmentGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AppointmentModel>> HandleAsync(AppointmentGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
