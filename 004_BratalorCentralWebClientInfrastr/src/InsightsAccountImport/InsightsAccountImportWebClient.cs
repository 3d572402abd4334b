/*
 * Turns insights account import queries and commands into calls on an inner
 * InsightsAccountImportsClient, so callers deal only with domain types. The argument type picks
 * the HandleAsync overload, and each overload forwards its fields to one client method and returns
 * the response's Result. Every failure is rethrown as whatever the inherited domain exception
 * mapper returns. The paged list copies the next-page token from a response header.
 */
namespace Bratalor.Central.WebClient.Infrastructure.InsightsAccountImport
{
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;
    using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
    using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;
    using Bratalor.Central.WebClient.Domain.InsightsAccountImport;
    using Bratalor.Central.WebClient.Infrastructure.Common;
    using ZettaVision.CloudCore.Domain;


    public class InsightsAccountImportWebClient : BaseWebClient, IInsightsAccountImportWebClient
    {
        /// <summary>
        /// Built once in the constructor, with its serializer settings fixed, then shared by every
        /// call.
        /// </summary>
        private readonly InsightsAccountImportsClient autoWebClient;

        public InsightsAccountImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new InsightsAccountImportsClient(httpClient);
            // Both converters are registered before any call can run. StringEnumConverter reads
            // and writes enums as names rather than numbers.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }

        public async Task<InsightsAccountImportModel> HandleAsync(InsightsAccountImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                var model = response.Result;

                return model;
            }
            catch (System.Exception updException)
            {
                // Every exception is caught here, cancellation included, and the mapper's result
                // is thrown in place of the original.
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<PagedResult<InsightsAccountImportModel>> HandleAsync(InsightsAccountImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // CustomerId and SubscriptionId lead the filter list. Status is sent as its
                // ToString text, so a null Status sends null.
                var response = await autoWebClient.GetAllAsync(query?.CustomerId, query?.SubscriptionId, query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, query.Status?.ToString(), query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                var results = new PagedResult<InsightsAccountImportModel>
                {
                    Items = response.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
                };

                return results;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<InsightsAccountImportModel> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the identifier's id is sent. No request body and no ETag go to the client.
                var response = await autoWebClient.AddAsync(command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
                var model = response.Result;

                return model;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<InsightsAccountImportModel> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Rerun sends the id, the identifier's ETag and the Request object together.
                var response = await autoWebClient.RerunAsync(command.Identifier?.Id, command.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
                var model = response.Result;

                return model;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }
    }
}
