using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Infrastructure;

/// <summary>
///     The contract that represents how to read SubscriptionServiceCreditNetSuiteImport models
/// </summary>
public interface ISubscriptionServiceCreditNetSuiteImportReader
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
}
