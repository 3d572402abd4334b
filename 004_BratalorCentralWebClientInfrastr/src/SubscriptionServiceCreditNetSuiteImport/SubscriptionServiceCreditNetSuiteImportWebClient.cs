/*
 * Serves the service credit NetSuite import queries and commands through a wrapped HTTP client
 * that the constructor builds over the given HttpClient, and it also serves a service credit
 * summary lookup. Each HandleAsync overload awaits one call on that client and returns its Result.
 * The Rerun, ResetStartAndEndTimes and MarkCompleted overloads all send the id, the ETag and the
 * command's Request. Every overload hands any exception to the inherited domainExceptionMapper and
 * throws what it returns.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;
using Bratalor.Central.WebClient.Domain.SubscriptionServiceCreditNetSuiteImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionServiceCreditNetSuiteImport;

public class SubscriptionServiceCreditNetSuiteImportWebClient : BaseWebClient, ISubscriptionServiceCreditNetSuiteImportWebClient
{
    /// <summary>
    /// Set once in the constructor and shared by all overloads, so the serializer settings
    /// configured there govern every request, including the summary lookup.
    /// </summary>
    private SubscriptionServiceCreditNetSuiteImportsClient autoWebClient;

    public SubscriptionServiceCreditNetSuiteImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
       : base(assemblyNames)
    {
        autoWebClient = new SubscriptionServiceCreditNetSuiteImportsClient(httpClient);
        autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
        // The converters are added to the wrapped client's settings; StringEnumConverter turns
        // enums into their names instead of numbers.
        autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    public async Task<SubscriptionServiceCreditNetSuiteImportModel?> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // The result may be null, as the nullable return type allows.
            var swagger = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<PagedResult<SubscriptionServiceCreditNetSuiteImportModel>> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // The first filter argument is always null, and unlike some list calls there is no
            // account or clinic filter between Status and SearchText. Each set DateTime filter
            // becomes a DateTimeOffset: a Utc value gets a zero offset, and a Local or Unspecified
            // value gets the machine's local offset. Status is sent by its enum name, and any
            // unset filter goes as null.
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
               query?.SearchText,
               query?.PageParameters?.MaxItemCount,
               query?.PageParameters?.ContinuationToken,
               cancellationToken).ConfigureAwait(false);
            // The body supplies the items, and the continuation-token response header supplies the
            // token for the next page; passing it back through PageParameters.ContinuationToken
            // continues the listing.
            return new PagedResult<SubscriptionServiceCreditNetSuiteImportModel>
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

    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // Only the identifier's id reaches the service, and the command's Request is not sent.
            var swagger = await autoWebClient.AddAsync( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // Rerun sends the ETag and the Request along with the id.
            var swagger = await autoWebClient.RerunAsync( command.Identifier?.Id,  command.Identifier?.ETag,  command?.Request, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<SubscriptionServiceCreditSummaryModel?> HandleAsync(SubscriptionServiceCreditSummaryGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // This query takes only an id and returns a summary model rather than an import model,
            // using its own endpoint on the same wrapped client.
            var swagger = await autoWebClient.GetSubscriptionServiceCreditSummaryAsync(query.Id, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // The ResetStartAndEndTimes request travels with the id and the ETag, and the service
            // returns the updated import model.
            var swagger = await autoWebClient.ResetStartAndEndTimesAsync( command.Identifier?.Id,  command.Identifier?.ETag,  command?.Request, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }

    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // A CompletedForUser command is sent through MarkCompletedAsync with the id, the ETag
            // and its Request; the import model that comes back is returned as is.
            var swagger = await autoWebClient.MarkCompletedAsync( command.Identifier?.Id,  command.Identifier?.ETag,  command?.Request, cancellationToken).ConfigureAwait(false);
            return swagger.Result;
        }
        catch (Exception ex)
        {
            throw domainExceptionMapper.Map(ex);
        }
    }
}
