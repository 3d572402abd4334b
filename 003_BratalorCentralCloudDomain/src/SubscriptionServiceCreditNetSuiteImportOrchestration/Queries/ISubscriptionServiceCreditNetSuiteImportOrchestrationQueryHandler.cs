using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Queries;

/// <summary>
///     The interface that represents all the SubscriptionServiceCreditNetSuiteImportOrchestration related queries
/// </summary>
public interface
    ISubscriptionServiceCreditNetSuiteImportOrchestrationQueryHandler :
        IOrchestrationQueryHandler<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>
{
    /// <summary>
    ///     Gets the SubscriptionServiceCreditNetSuiteImportOrchestrationModel of the last successfully orchestration
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the entity of the query.</returns>
    Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportOrchestrationGetLastSuccessfulQuery query,
        CancellationToken cancellationToken = default);
}
