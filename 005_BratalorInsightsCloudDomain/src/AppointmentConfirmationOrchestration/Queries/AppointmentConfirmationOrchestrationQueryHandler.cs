/*
 * Answers the three sequential orchestration queries, fetching by id, fetching all as a
 * PagedResult, and fetching the last one, by handing each query and its cancellation token
 * unchanged to the injected reader. Each method awaits the reader and returns its result without
 * caching, filtering or mapping, so paging and lookup behaviour come entirely from the reader.
 * ConfigureAwait(false) lets each continuation resume on any thread instead of the captured
 * synchronization context.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Queries
{
    public class AppointmentConfirmationOrchestrationQueryHandler : IAppointmentConfirmationOrchestrationQueryHandler
    {
        private readonly IAppointmentConfirmationOrchestrationReader appointmentConfirmationOrchestrationReader;

        public AppointmentConfirmationOrchestrationQueryHandler(IAppointmentConfirmationOrchestrationReader appointmentConfirmationOrchestrationReader)
        {
            this.appointmentConfirmationOrchestrationReader = appointmentConfirmationOrchestrationReader;
        }

        public async Task<AppointmentConfirmationOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await appointmentConfirmationOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AppointmentConfirmationOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await appointmentConfirmationOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AppointmentConfirmationOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await appointmentConfirmationOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
