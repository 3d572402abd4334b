using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;

/// <summary>
///     The interface that represents all the commands that could be executed for SubscriptionServiceCreditNetSuiteImport
/// </summary>
public interface ISubscriptionServiceCreditNetSuiteImportCommandHandler
{
    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImport domain using
    ///     SubscriptionServiceCreditNetSuiteImportAddRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditNetSuiteImportModel</returns>
    Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportAddRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImport domain using
    ///     SubscriptionServiceCreditNetSuiteImportRerunRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditNetSuiteImportModel</returns>
    Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportRerunRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImport domain using
    ///     SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditNetSuiteImportModel</returns>
    Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest>
            command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImport domain using
    ///     SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditNetSuiteImportModel</returns>
    Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest>
            command,
        CancellationToken cancellationToken = default);
}
