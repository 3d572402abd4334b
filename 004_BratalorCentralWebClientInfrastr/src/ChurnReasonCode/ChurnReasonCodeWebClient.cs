/*
 * Fetches the full churn reason code list in one unpaged call through ChurnReasonCodesClient and
 * returns its Result; the query object is accepted, but none of its contents are sent. Errors are
 * converted by the inherited domainExceptionMapper before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Models;
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Queries;
using Bratalor.Central.WebClient.Domain.ChurnReasonCode;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.ChurnReasonCode
{
    public class ChurnReasonCodeWebClient : BaseWebClient, IChurnReasonCodeWebClient, IChurnReasonCodeQueryHandler
    {
        private ChurnReasonCodesClient autoWebClient;

        public ChurnReasonCodeWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            autoWebClient = new ChurnReasonCodesClient(httpClient);
            // StringEnumConverter makes enums in the client's JSON convert by name, and it must be
            // added before any request.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<IEnumerable<ChurnReasonCodeModel>> HandleAsync(ChurnReasonCodeGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // ConfigureAwait(false) skips resuming on the caller's context.
                var response = await autoWebClient
                    .GetAllAsync(cancellationToken)
                    .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
