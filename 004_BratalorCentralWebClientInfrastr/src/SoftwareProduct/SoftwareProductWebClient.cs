/*
 * Answers software-product queries by calling a SoftwareProductsClient built over the injected
 * HttpClient and returning the Result of each response. Each handler has a plain variant and a
 * "FromCache" variant that call separate client methods with the same arguments. Lists come back
 * as plain enumerables, with no continuation token read. Any exception is passed through the base
 * class's domainExceptionMapper and the mapped exception is thrown.
 */
using Newtonsoft.Json.Converters;
using System.Net.Http;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Central.WebClient.Domain.SoftwareProduct;

namespace Bratalor.Central.WebClient.Infrastructure.SoftwareProduct;

/// <summary>
/// Implements two handler interfaces with the same set of HandleAsync overloads, so one instance
/// can be registered for both.
/// </summary>
public class SoftwareProductWebClient : BaseWebClient, ISoftwareProductWebClient, ISoftwareProductQueryHandler
{
    private SoftwareProductsClient autoWebClient;

    public SoftwareProductWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
        : base(assemblyNames)
    {
        // Only StringEnumConverter is added, since none of these calls returns aggregate events.
        autoWebClient = new SoftwareProductsClient(httpClient);
        autoWebClient.JsonSerializerSettings.Converters
            .Add(new StringEnumConverter());
    }

    #region IQueryHandler<SoftwareProductQuery, SoftwareProductModel> Members

    /// <summary>
    /// Passes query.Currency along with the id; a null query throws inside the try and comes out
    /// mapped.
    /// </summary>
    public async Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetByIdAsync(query.Id, query.Currency, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Takes the same arguments as GetById but calls GetByIdFromCacheAsync.
    /// </summary>
    public async Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetByIdFromCacheAsync(query.Id, query.Currency, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// The whole list is returned at once as an IEnumerable; no paging values are sent and no
    /// header is read.
    /// </summary>
    public async Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetAllAsync(query.Currency, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetAllFromCacheAsync(query.Currency, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Libraries are looked up by query.Id, and unlike the product handlers no currency is sent.
    /// </summary>
    public async Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetAllLibrariesAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetAllLibrariesFromCacheAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    #endregion
}
