/*
 * Forwards orchestration queries and commands for invoice NetSuite imports to a remote HTTP API,
 * through an inner client built on the injected HttpClient. Each HandleAsync maps one request
 * shape to one client call and returns the response's Result. The list handler also reads the
 * paging token from a response header. Every failure, including cancellation, is caught and
 * rethrown after passing through the base class's domainExceptionMapper, so callers only ever see
 * what that mapper produces.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using Bratalor.Central.WebClient.Domain.InvoiceNetSuiteImportOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.InvoiceNetSuiteImportOrchestration
{
    public class InvoiceNetSuiteImportOrchestrationWebClient : BaseWebClient, IInvoiceNetSuiteImportOrchestrationWebClient
    {
        /// <summary>
        /// Created once in the constructor and shared by all four handlers; every call goes through
        /// it.
        /// </summary>
        private InvoiceNetSuiteImportOrchestrationsClient autoWebClient;

        public InvoiceNetSuiteImportOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new InvoiceNetSuiteImportOrchestrationsClient(httpClient);
            // StringEnumConverter makes enum values serialize as their names instead of integers,
            // for every request and response this client handles.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
		}

        public async Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // query must not be null, because Id and IncludeHistory are read directly; a null
                // query fails inside the try, and that error is mapped like any other.
                var response = await this.autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<InvoiceNetSuiteImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Every filter is read with ?., so a null query or null PageParameters sends all
                // filters as null instead of throwing. Statuses are joined by the converter into
                // one comma-separated value.
                var response = await this.autoWebClient.GetAllAsync(
                    createdAfter: query?.CreatedAfter,
                    createdBefore: query?.CreatedBefore,
                    statuses: ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses),
                    maxItemCount: query?.PageParameters?.MaxItemCount,
                    continuationToken: query?.PageParameters?.ContinuationToken,
                    cancellationToken
				).ConfigureAwait(false);

                // The next page's token comes from the continuation-token response header, not the
                // body; passing it back in PageParameters.ContinuationToken fetches the following
                // page.
                return new PagedResult<InvoiceNetSuiteImportOrchestrationModel>
                {
                    Items = response.Result,
					ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
				};
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

		public async Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateRequest<InvoiceNetSuiteImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
		{
			try
			{
				// A null command or Request sends a null input rather than failing here; only
				// Input is sent, and no other part of the request.
				var response = await this.autoWebClient.CreateAsync(command?.Request?.Input, cancellationToken).ConfigureAwait(false);

				return response.Result;
			}
			catch (Exception ex)
			{
				throw this.domainExceptionMapper.Map(ex);
			}
		}

		public async Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
		{
			try
			{
				// Only the identifier's Id is sent, and command and its Identifier must both be
				// non-null.
				var response = await this.autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

				return response.Result;
			}
			catch (Exception ex)
			{
				throw this.domainExceptionMapper.Map(ex);
			}
		}
	}
}
