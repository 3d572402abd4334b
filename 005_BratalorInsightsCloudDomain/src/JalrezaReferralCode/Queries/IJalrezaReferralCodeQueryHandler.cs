/*
 * Declares two HandleAsync overloads that both return string sequences. The compile-time type of
 * the query passed, JalrezaReferralCodeGetAllQuery or its FromCache variant, picks which one runs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Queries
{
    public interface IJalrezaReferralCodeQueryHandler
    {
        Task<IEnumerable<string>> HandleAsync(JalrezaReferralCodeGetAllQuery query, 
            CancellationToken cancellationToken = default);

        Task<IEnumerable<string>> HandleAsync(JalrezaReferralCodeGetAllFromCacheQuery query, 
            CancellationToken cancellationToken = default);
    }
}
