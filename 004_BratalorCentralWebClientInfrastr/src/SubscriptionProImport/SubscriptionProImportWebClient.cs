/*
 * Serves the Pro import queries and commands through a wrapped HTTP client that the constructor
 * creates over the given HttpClient and fills with JSON converters. Each HandleAsync overload
 * unpacks its query or command into plain arguments, awaits one call, and returns the response's
 * Result. Any exception is passed to the inherited domainExceptionMapper, and the mapped exception
 * is thrown.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries;
using Bratalor.Central.WebClient.Domain.SubscriptionProImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionProImport;

public class SubscriptionProImportWebClient : BaseWebClient, ISubscriptionProImportWebClient
{
    /// <summary>
    /// Built once in the constructor; every overload uses this instance and its serializer
    /// settings.
    /// </summary>
    private SubscriptionProImportsClient autoWebClient;

    public SubscriptionProImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
       : base(assemblyNames)
    {
        autoWebClient = new SubscriptionProImportsClient(httpClient);
        autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
        // With StringEnumConverter, enum values cross the wire as their names rather than as
        // numbers.
        autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    public async Task<SubscriptionProImportModel?> HandleAsync(SubscriptionProImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // GetById may produce null, and the nullable return type passes that on to the caller.
            var swagger = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<PagedResult<SubscriptionProImportModel>> HandleAsync(SubscriptionProImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // The first filter argument is always null here, and the clinic filter comes from
            // ProClinicId. A set DateTime becomes a DateTimeOffset whose offset follows its Kind,
            // zero for Utc and the machine's local offset otherwise. Status goes out as its enum
            // name.
            var swagger = await autoWebClient.GetAllAsync(
               null,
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
               query?.ProClinicId,
               query?.SearchText,
               query?.PageParameters?.MaxItemCount,
               query?.PageParameters?.ContinuationToken,
               cancellationToken).ConfigureAwait(false);
            // Paging state travels outside the body: the continuation-token header becomes
            // ContinuationToken, and the caller returns it in PageParameters to get the next page.
            return new PagedResult<SubscriptionProImportModel>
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

    public async Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportAddRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // Add sends only the identifier's id, without the command's Request.
            var swagger = await autoWebClient.AddAsync( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // Rerun sends the id, the ETag and the Request body together.
            var swagger = await autoWebClient.RerunAsync( command.Identifier?.Id,  command.Identifier?.ETag,  command?.Request, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }
}
