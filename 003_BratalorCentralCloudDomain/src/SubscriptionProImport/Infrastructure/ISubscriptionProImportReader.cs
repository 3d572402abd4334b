using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Infrastructure;

/// <summary>
///     The contract that represents how to read SubscriptionProImport models
/// </summary>
public interface ISubscriptionProImportReader
{
    /// <summary>
    ///     Gets the SubscriptionProImportModel model by its id
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the entity of the query.</returns>
    Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportGetByIdQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Query for getting all the available models based using the paging and filtering options
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the paged result of the query.</returns>
    Task<PagedResult<SubscriptionProImportModel>> HandleAsync(SubscriptionProImportGetAllQuery query,
        CancellationToken cancellationToken = default);
}
