/*
 * Insights account import commands: an add request and a rerun request, each in the generic
 * command wrapper that selects the overload. Both return a model that may be null.
 */
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;

public interface IInsightsAccountImportCommandHandler
{
	Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportAddRequest> command, CancellationToken cancellationToken = default);
	Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportRerunRequest> command, CancellationToken cancellationToken = default);
}
