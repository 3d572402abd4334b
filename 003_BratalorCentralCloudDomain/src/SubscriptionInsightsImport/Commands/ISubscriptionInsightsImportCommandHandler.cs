/*
 * Declares the Insights import commands, add and rerun, as overloads picked by the request type
 * inside SubscriptionInsightsImportCommand<T>. Each returns the import model, so callers see the
 * outcome directly.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands
{
    public interface ISubscriptionInsightsImportCommandHandler
    {
        Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportAddRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
