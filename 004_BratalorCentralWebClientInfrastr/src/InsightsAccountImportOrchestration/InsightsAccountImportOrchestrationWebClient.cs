/*
 * Adapts the insights account import orchestration queries and commands to a generated HTTP
 * client. Each HandleAsync overload takes the values it needs from its query or command, awaits
 * the matching client call and returns the response's Result. The list call also reads a
 * continuation token from the response headers into a PagedResult. Any exception raised, including
 * one from reading a null argument, goes to domainExceptionMapper from the base class, and the
 * mapped exception is thrown instead. The client is built once in the constructor and shared by
 * all calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using Bratalor.Central.WebClient.Domain.InsightsAccountImportOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Newtonsoft.Json.Converters;

namespace Bratalor.Central.WebClient.Infrastructure.InsightsAccountImportOrchestration
{
    public class InsightsAccountImportOrchestrationWebClient : BaseWebClient, IInsightsAccountImportOrchestrationWebClient
    {
        /// <summary>
        /// Generated client that wraps the injected HttpClient; it is created once per instance and
        /// used by every handler.
        /// </summary>
        private InsightsAccountImportOrchestrationsClient autoWebClient;
        
        public InsightsAccountImportOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            autoWebClient = new InsightsAccountImportOrchestrationsClient(httpClient);
            // Makes Newtonsoft serialize enums in request and response bodies as their names
            // rather than as numeric values.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Reads query.Id without a null check, so a null query raises NullReferenceException
        /// inside the try, and the caller gets whatever the mapper returns for it.
        /// </summary>
        public async Task<InsightsAccountImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var autoResponse = await autoWebClient.GetByIdAsync(
                    query.Id,
                    query.IncludeHistory,
                    cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                // Throwing the mapped value replaces the caught exception, so callers receive the
                // mapper's result rather than the original exception.
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Every value is read with ?., so a null query or null PageParameters sends null filters,
        /// no page size and no continuation token.
        /// </summary>
        public async Task<PagedResult<InsightsAccountImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var autoResponse = await autoWebClient.GetAllAsync(
                    query?.CreatedAfter,
                    query?.CreatedBefore,
                    ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues<OrchestrationStatusEnum>(query?.Statuses),
                    query?.PageParameters?.MaxItemCount,
                    query?.PageParameters?.ContinuationToken,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                // The continuation-token header is copied into the result so the caller can pass
                // it back as PageParameters.ContinuationToken on a later query;
                // HttpHeaderReader.GetValue decides what comes back when the header is absent.
                return new PagedResult<InsightsAccountImportOrchestrationModel>
                {
                    Items = autoResponse.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(autoResponse.Headers, "continuation-token")
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<InsightsAccountImportOrchestrationModel> HandleAsync(InsightsAccountImportOrchestrationCommand<OrchestrationCreateRequest<InsightsAccountImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only Request.Input is forwarded; a null command or request sends a null input to
                // CreateAsync.
                var autoResponse = await autoWebClient.CreateAsync(
                    command?.Request?.Input,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<InsightsAccountImportOrchestrationModel> HandleAsync(InsightsAccountImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Identifier is dereferenced directly, so both the command and its Identifier must
                // be non-null.
                var autoResponse = await autoWebClient.TerminateAsync(
                    command.Identifier.Id,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
