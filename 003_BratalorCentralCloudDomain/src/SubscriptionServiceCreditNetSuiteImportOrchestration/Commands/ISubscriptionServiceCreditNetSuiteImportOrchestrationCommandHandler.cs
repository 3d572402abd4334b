using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands;

/// <summary>
///     The interface that represents all the commands that could be executed for
///     SubscriptionServiceCreditNetSuiteImportOrchestration
/// </summary>
public interface ISubscriptionServiceCreditNetSuiteImportOrchestrationCommandHandler
{
    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImportOrchestration domain using
    ///     OrchestrationCreateRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditNetSuiteImportOrchestrationModel</returns>
    Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationCreateRequest<SubscriptionServiceCreditNetSuiteImportOrchestrationCreateInputModel>>
            command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImportOrchestration domain using
    ///     SubscriptionServiceCreditNetSuiteImportOrchestrationProcessRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>
    ///     A task wait an it's finished for a response type of
    ///     SubscriptionServiceCreditNetSuiteImportOrchestrationProcessResultModel
    /// </returns>
    Task<SubscriptionServiceCreditNetSuiteImportOrchestrationProcessResultModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<
            SubscriptionServiceCreditNetSuiteImportOrchestrationProcessRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImportOrchestration domain using
    ///     OrchestrationRewindRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditNetSuiteImportOrchestrationModel</returns>
    Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationRewindRequest>
            command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the SubscriptionServiceCreditNetSuiteImportOrchestration domain using
    ///     OrchestrationTerminateRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditNetSuiteImportOrchestrationModel</returns>
    Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationTerminateRequest>
            command,
        CancellationToken cancellationToken = default);
}
