/*
 * Provides the appointment confirmation orchestration's reader and repository on the Insights
 * store. The work is done in the generic bases, InsightsOrchestrationReader and
 * OrchestrationRepository, with these classes only naming the identifier and model types.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AppointmentConfirmationOrchestration;

/// <summary>
/// All query handlers are inherited. The store is passed through unchanged.
/// </summary>
public class AppointmentConfirmationOrchestrationReader : InsightsOrchestrationReader<AppointmentConfirmationOrchestrationIdentifier, AppointmentConfirmationOrchestrationModel>, IAppointmentConfirmationOrchestrationReader
{
    public AppointmentConfirmationOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Loading and saving of the orchestration model come from OrchestrationRepository.
/// </summary>
public class AppointmentConfirmationOrchestrationRepository : OrchestrationRepository<AppointmentConfirmationOrchestrationIdentifier, AppointmentConfirmationOrchestrationModel>, IAppointmentConfirmationOrchestrationRepository
{
    public AppointmentConfirmationOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}
