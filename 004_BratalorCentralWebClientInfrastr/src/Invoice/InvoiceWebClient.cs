/*
 * Forwards invoice lookups to the generated InvoicesClient. Each HandleAsync overload copies
 * fields from its query into the client call, awaits it without resuming on the captured context,
 * and returns the response Result. The paged summary query also lifts the continuation-token
 * header into a PagedResult, while the legacy summary query returns the plain list. Every
 * exception is replaced by what domainExceptionMapper from the base class returns.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.Invoice.Commands;
using Bratalor.Central.Cloud.Domain.Invoice.Models;
using Bratalor.Central.Cloud.Domain.Invoice.Queries;
using Bratalor.Central.WebClient.Domain.Invoice;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.Invoice
{
    public class InvoiceWebClient : BaseWebClient, IInvoiceWebClient
    {
        private InvoicesClient autoWebClient;
        
        public InvoiceWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            autoWebClient = new InvoicesClient(httpClient);
            // Enums in JSON bodies are written and read as their names instead of as numbers.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// query must be non-null because Id is read directly; the resulting NullReferenceException
        /// would be caught and mapped like any other failure.
        /// </summary>
        public async Task<InvoiceModel> HandleAsync(InvoiceGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var autoResponse = await autoWebClient.GetByIdAsync(
                    query.Id,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllSummariesQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Each filter is optional: with a null query all nine values are null. DateField
                // and Sort are sent as their ToString text, and a null value stays null.
                var autoResponse = await autoWebClient.GetAllSummariesAsync(
                    query?.Paged,
                    query?.CustomerId,
                    query?.SubscriptionId,
                    query?.StartDateTime,
                    query?.EndDateTime,
                    query?.DateField?.ToString(),
                    query?.Sort?.ToString() ?? null,
                    query?.PageParameters?.MaxItemCount,
                    query?.PageParameters?.ContinuationToken,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                // Items come straight from the body, and the token for the next page is taken from
                // the continuation-token response header.
                return new PagedResult<InvoiceSummaryModel>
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

        public async Task<IEnumerable<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllLegacySummariesQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Unlike the paged query, this returns the body as a plain sequence and reads no
                // continuation token.
                var autoResponse = await autoWebClient.GetAllLegacySummariesAsync(
                    query?.SubscriptionId,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<InvoiceModel> HandleAsync(InvoiceGetLegacyByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // LegacyId and LegacyCustomerId are both passed to identify the invoice, and query
                // must be non-null.
                var autoResponse = await autoWebClient.GetLegacyByIdAsync(
                    query.LegacyId,
                    query.LegacyCustomerId,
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
