using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Models;
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.ChurnReasonCode
{
    /// <summary>
    /// The HTTP calls of ChurnReasonCodeWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ChurnReasonCodesClient : CentralApiClient
    {
        public ChurnReasonCodesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<IEnumerable<ChurnReasonCodeModel>>> GetAllAsync(CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ChurnReasonCodeModel>>("central/ChurnReasonCode/ChurnReasonCodeGetAllQuery", new { }, cancellationToken);
    }
}
