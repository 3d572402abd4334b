using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands.Requests;

/// <summary>
/// Marks the requests that AppTranslationImportOrchestration commands carry.
/// </summary>
public interface IAppTranslationImportOrchestrationRequest : IAggregateRequest
{
}
