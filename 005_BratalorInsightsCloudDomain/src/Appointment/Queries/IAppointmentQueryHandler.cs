/*
 * Read contract for appointments, overloaded by query type. It covers plain AppointmentModel
 * lookups by id, by first match or as a paged list, richer AppointmentWithDetailsModel variants,
 * and a confirmation URL model.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Queries
{
    public interface IAppointmentQueryHandler
    {
        /// <summary>
        /// The by-id and get-all overloads take the same query types as IAppointmentReader and
        /// return the same types.
        /// </summary>
        Task<AppointmentModel> HandleAsync(AppointmentGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<AppointmentModel> HandleAsync(AppointmentGetFirstQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AppointmentModel>> HandleAsync(AppointmentGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The details variants swap AppointmentModel for AppointmentWithDetailsModel, for a single
        /// item or a page.
        /// </summary>
        Task<AppointmentWithDetailsModel> HandleAsync(AppointmentGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AppointmentWithDetailsModel>> HandleAsync(AppointmentGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<AppointmentConfirmationUrlModel> HandleAsync(AppointmentGetConfirmationUrlQuery query, CancellationToken cancellationToken = default);
    }
}
