using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;

/// <summary>
///     The interface that represents all the SubscriptionServiceCreditNetSuiteImport related queries
/// </summary>
public interface ISubscriptionServiceCreditNetSuiteImportQueryHandler
{
    /// <summary>
    ///     Gets the SubscriptionServiceCreditNetSuiteImportModel model by its id
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the entity of the query.</returns>
    Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportGetByIdQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Query for getting all the available models based using the paging and filtering options
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the paged result of the query.</returns>
    Task<PagedResult<SubscriptionServiceCreditNetSuiteImportModel>> HandleAsync(
        SubscriptionServiceCreditNetSuiteImportGetAllQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     The query to get the SubscriptionServiceCreditSummaryModel process of a SubscriptionServiceCreditNetSuiteImport
    ///     entry
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of SubscriptionServiceCreditSummaryModel</returns>
    Task<SubscriptionServiceCreditSummaryModel> HandleAsync(SubscriptionServiceCreditSummaryGetByIdQuery query,
        CancellationToken cancellationToken = default);
}
