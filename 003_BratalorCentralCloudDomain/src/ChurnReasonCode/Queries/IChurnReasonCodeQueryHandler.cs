/*
 * Query contract that returns all churn reason codes as a plain enumerable, with no PagedResult
 * wrapper.
 */
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.ChurnReasonCode.Queries
{
    public interface IChurnReasonCodeQueryHandler
    {
        Task<IEnumerable<ChurnReasonCodeModel>> HandleAsync(ChurnReasonCodeGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
