/*
 * Adapts the orchestration queries and commands for subscription service credit NetSuite import
 * orchestrations into calls on an HTTP client, so callers work with domain types rather than HTTP.
 * The constructor wraps the supplied HttpClient and registers a string enum converter before any
 * call is made. Each HandleAsync overload unpacks its query or command into arguments, awaits the
 * matching client call and returns the response's Result. Paged listing also copies the
 * continuation-token response header into the PagedResult. Every overload catches any exception
 * and throws the one that the inherited domainExceptionMapper returns for it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;
using Bratalor.Central.WebClient.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionServiceCreditNetSuiteImportOrchestration;
public class SubscriptionServiceCreditNetSuiteImportOrchestrationWebClient : BaseWebClient, ISubscriptionServiceCreditNetSuiteImportOrchestrationWebClient
{
    /// <summary>
    /// Built once in the constructor and shared by every HandleAsync call; each call on it returns
    /// an object carrying Result and, for listing, Headers.
    /// </summary>
    private SubscriptionServiceCreditNetSuiteImportOrchestrationsClient autoWebClient;

    public SubscriptionServiceCreditNetSuiteImportOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
    {
        this.autoWebClient = new SubscriptionServiceCreditNetSuiteImportOrchestrationsClient(httpClient);
        // Makes Newtonsoft.Json write and read enum values as their names rather than their
        // numeric values.
        autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    public async Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query
    , CancellationToken cancellationToken = default)
    {
        try
        {
            // IncludeHistory is forwarded unchanged, and ConfigureAwait(false) lets the
            // continuation run without the caller's synchronization context.
            return (await autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            // Any failure, including a cancelled request, is handed to the inherited mapper, and
            // the exception it returns is thrown in place of the original.
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<PagedResult<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query
    , CancellationToken cancellationToken = default)
    {
        try
        {
            // Each argument is read with null-conditional access, so a null query or null
            // PageParameters sends nulls instead of throwing here; Statuses is flattened into one
            // comma-separated string, so two statuses travel as a single value joined by a comma.
            var result = await autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore
                , ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses)
                , query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken
                , cancellationToken).ConfigureAwait(false);
            // Passing this ContinuationToken back as PageParameters.ContinuationToken in a later
            // query continues the listing from where this page stopped.
            return new PagedResult<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>
            {
                Items = result.Result,
                ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token"),
            };
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationCreateRequest<SubscriptionServiceCreditNetSuiteImportOrchestrationCreateInputModel>> command
    , CancellationToken cancellationToken = default)
    {
        try
        {
            var input = command?.Request?.Input;
            // Only the Input of the create request is sent to the client.
            return (await autoWebClient.CreateAsync(input, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationTerminateRequest> command
    , CancellationToken cancellationToken = default)
    {
        try
        {
            // Identifier is read without null checks, so a null command fails inside the try and
            // goes through the mapper like any other failure.
            var id = command.Identifier.Id;
            return (await autoWebClient.TerminateAsync(id, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }
}
