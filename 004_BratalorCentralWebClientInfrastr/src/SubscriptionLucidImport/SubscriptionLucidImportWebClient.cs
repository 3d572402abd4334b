/*
 * Serves the Lucid import queries and commands by turning each into one call on a wrapped HTTP
 * client and returning the response's Result. The constructor must run first, because it builds
 * that client over the given HttpClient and adds its JSON converters. Each HandleAsync overload
 * passes any exception to the inherited domainExceptionMapper and throws whatever the mapper
 * returns.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries;
using Bratalor.Central.WebClient.Domain.SubscriptionLucidImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionLucidImport;

public class SubscriptionLucidImportWebClient : BaseWebClient, ISubscriptionLucidImportWebClient
{
    /// <summary>
    /// Created once in the constructor and shared by all overloads, so the converters added there
    /// apply to every request.
    /// </summary>
    private SubscriptionLucidImportsClient autoWebClient;

    public SubscriptionLucidImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
       : base(assemblyNames)
    {
        autoWebClient = new SubscriptionLucidImportsClient(httpClient);
        // The converters go into the wrapped client's own serializer settings, and
        // StringEnumConverter writes enum values as their names rather than as numbers.
        autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
        autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    public async Task<SubscriptionLucidImportModel?> HandleAsync(SubscriptionLucidImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // The return type lets the Result that comes back from the service be null.
            var swagger = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<PagedResult<SubscriptionLucidImportModel>> HandleAsync(SubscriptionLucidImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // A date filter is converted only when it is set, and its offset comes from the
            // DateTime Kind: a Utc value gets a zero offset, while a Local or Unspecified value
            // gets the machine's local offset. Status is sent as its enum name through ToString,
            // and any filter that is not set is sent as null.
            var swagger = await autoWebClient.GetAllAsync(
               query?.CustomerId,
               query?.CreatedOnOrAfter is null
                  ? default(DateTimeOffset?)
                  : new DateTimeOffset(query.CreatedOnOrAfter.Value),
               query?.CreatedBefore is null
                  ? default(DateTimeOffset?)
                  : new DateTimeOffset(query.CreatedBefore.Value),
               query?.ModifiedOnOrAfter is null
                  ? default(DateTimeOffset?)
                  : new DateTimeOffset(query.ModifiedOnOrAfter.Value),
               query?.ModifiedBefore is null
                  ? default(DateTimeOffset?)
                  : new DateTimeOffset(query.ModifiedBefore.Value),
               (query.Status)?.ToString(),
               query?.LucidAccountId,
               query?.SearchText,
               query?.PageParameters?.MaxItemCount,
               query?.PageParameters?.ContinuationToken,
               cancellationToken).ConfigureAwait(false);
            // The items come from the response body, and the next-page token comes from the
            // continuation-token header; to fetch the following page, send that token back in
            // PageParameters.ContinuationToken.
            return new PagedResult<SubscriptionLucidImportModel>
            {
                Items = swagger.Result,
                ContinuationToken = HttpHeaderReader.GetValue(swagger.Headers, "continuation-token")
            };
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<SubscriptionLucidImportModel> HandleAsync(SubscriptionLucidImportCommand<SubscriptionLucidImportAddRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // Only the identifier's id is sent, and the command's Request is not forwarded.
            var swagger = await autoWebClient.AddAsync( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<SubscriptionLucidImportModel> HandleAsync(SubscriptionLucidImportCommand<SubscriptionLucidImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // Unlike Add, this sends the identifier's ETag and the command's Request along with
            // the id.
            var swagger = await autoWebClient.RerunAsync( command.Identifier?.Id,  command.Identifier?.ETag,  command?.Request, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }
}
