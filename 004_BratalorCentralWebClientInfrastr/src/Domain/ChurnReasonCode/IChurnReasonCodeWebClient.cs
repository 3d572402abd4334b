/*
 * Declares a single read operation that returns every ChurnReasonCodeModel at once as an unpaged
 * sequence, selected through HandleAsync by the ChurnReasonCodeGetAllQuery type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Models;
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Queries;

namespace Bratalor.Central.WebClient.Domain.ChurnReasonCode
{
    /// <summary>
    /// What ChurnReasonCodeWebClient answers over HTTP.
    /// </summary>
    public interface IChurnReasonCodeWebClient
    {
        /// <summary>
        /// There is no paging wrapper, so the whole set arrives in one result.
        /// </summary>
        Task<IEnumerable<ChurnReasonCodeModel>> HandleAsync(ChurnReasonCodeGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
