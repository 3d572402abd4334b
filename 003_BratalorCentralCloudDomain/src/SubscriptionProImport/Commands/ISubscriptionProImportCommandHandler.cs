using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;

/// <summary>
///     The interface that represents all the commands that could be executed for SubscriptionProImport
/// </summary>
public interface ISubscriptionProImportCommandHandler
{
    /// <summary>
    ///     Create and Manage a model inside the SubscriptionProImport domain using SubscriptionProImportAddRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionProImportModel</returns>
    Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportAddRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the SubscriptionProImport domain using SubscriptionProImportRerunRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionProImportModel</returns>
    Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportRerunRequest> command,
        CancellationToken cancellationToken = default);
}
