/*
 * Supplies the Angular translation import orchestration's reader and repository over the Insights
 * store. All behaviour comes from the shared orchestration base classes; these types only fix the
 * identifier and model types.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AngularTranslationImportOrchestration;

/// <summary>
/// Query handling is inherited from InsightsOrchestrationReader. The constructor just hands the
/// store to the base class.
/// </summary>
public class AngularTranslationImportOrchestrationReader : InsightsOrchestrationReader<AngularTranslationImportOrchestrationIdentifier, AngularTranslationImportOrchestrationModel>, IAngularTranslationImportOrchestrationReader
{
    public AngularTranslationImportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Persistence comes from OrchestrationRepository, over the same store the reader is given.
/// </summary>
public class AngularTranslationImportOrchestrationRepository : OrchestrationRepository<AngularTranslationImportOrchestrationIdentifier, AngularTranslationImportOrchestrationModel>, IAngularTranslationImportOrchestrationRepository
{
    public AngularTranslationImportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}
