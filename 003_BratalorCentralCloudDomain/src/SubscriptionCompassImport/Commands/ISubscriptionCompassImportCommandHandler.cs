/*
 * Declares the two Compass import commands, add and rerun, each wrapped in
 * SubscriptionCompassImportCommand<T> and selected by T. Both return the import model, so the
 * caller receives its state without a separate read.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands
{
    public interface ISubscriptionCompassImportCommandHandler
    {
        Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportCommand<SubscriptionCompassImportAddRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportCommand<SubscriptionCompassImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
