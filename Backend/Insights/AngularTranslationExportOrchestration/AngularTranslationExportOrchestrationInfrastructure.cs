/*
 * Gives Angular translation export orchestrations their reader and repository over the Insights
 * store. Neither class has code of its own: queries are answered by InsightsOrchestrationReader
 * and persistence is done by OrchestrationRepository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AngularTranslationExportOrchestration;

/// <summary>
/// Every query handler is inherited. The constructor only passes the store to the base class.
/// </summary>
public class AngularTranslationExportOrchestrationReader : InsightsOrchestrationReader<AngularTranslationExportOrchestrationIdentifier, AngularTranslationExportOrchestrationModel>, IAngularTranslationExportOrchestrationReader
{
    public AngularTranslationExportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Loading and saving come from the generic orchestration repository, which works over the same
/// store the reader uses.
/// </summary>
public class AngularTranslationExportOrchestrationRepository : OrchestrationRepository<AngularTranslationExportOrchestrationIdentifier, AngularTranslationExportOrchestrationModel>, IAngularTranslationExportOrchestrationRepository
{
    public AngularTranslationExportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}
