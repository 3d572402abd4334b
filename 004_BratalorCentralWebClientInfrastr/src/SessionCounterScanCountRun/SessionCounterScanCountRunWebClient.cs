/*
 * Wraps the session counter's scan-count run endpoints: fetch a run by id, list runs page by page,
 * create a run and cancel one. Every HandleAsync overload calls the matching method on an inner
 * client built in the constructor and awaits it without resuming on the caller's context. Results
 * are unwrapped from the response, and any exception is rethrown as the inherited domain exception
 * mapper's translation. Paging state lives with the caller: the listing returns a continuation
 * token from the response headers, which the caller sends back on the next query. No overload
 * takes a cancellation token.
 */
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Bratalor.Central.WebClient.Domain;
using Bratalor.Central.WebClient.Domain.SessionCounterScanCountRun;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.ScanCountRun.Exceptions;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.SessionCounterScanCountRun
{
    public class SessionCounterScanCountRunWebClient : BaseWebClient, ISessionCounterScanCountRunWebClient
    {
        private SessionCounterScanCountRunsClient autoWebClient;

        public SessionCounterScanCountRunWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SessionCounterScanCountRunsClient(httpClient);
            // Enum values are serialized by name for every call this client makes.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<ScanCountRunModel> HandleAsync(ScanCountRunGetByIdQuery query)
        {
            try
            {
                // The query is not null-checked, so a null query throws inside the try and gets
                // mapped.
                var result = await this.autoWebClient.GetByIdAsync(query.Id).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<PagedResult<ScanCountRunModel>> HandleAsync(ScanCountRunGetAllQuery query)
        {
            try
            {
                // Only paging values are sent; a null query or null PageParameters sends nulls for
                // both.
                var result = await this.autoWebClient.GetAllAsync(query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken).ConfigureAwait(false);
                // The continuation token comes from the continuation-token response header and
                // goes back to the caller alongside the items.
                return new PagedResult<ScanCountRunModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token"),
                };
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<ScanCountRunModel> HandleAsync(ScanCountRunCommand<ScanCountRunCreateRequest> command)
        {
            try
            {
                // The whole create request is sent as the body, not an inner input field; a null
                // command passes null through.
                var result = await this.autoWebClient.CreateAsync(command?.Request).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<ScanCountRunModel> HandleAsync(ScanCountRunCommand<RunCancelRequest> command)
        {
            try
            {
                // A null command or identifier sends a null id to CancelAsync instead of throwing
                // here.
                var result = await this.autoWebClient.CancelAsync(command?.Identifier?.Id).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
    }
}
