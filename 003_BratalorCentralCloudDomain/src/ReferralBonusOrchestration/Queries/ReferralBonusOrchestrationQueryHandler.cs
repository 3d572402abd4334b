/*
 * Serves referral bonus orchestration queries by passing the three standard sequential queries
 * straight to an injected reader. It adds one search of its own, which pages through the get-all
 * query five items at a time. That search returns the first Succeeded item it meets and follows
 * continuation tokens until none remain. Which run it returns therefore depends on the order in
 * which the reader lists items.
 */
using System.Linq;

using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Queries
{
    public class ReferralBonusOrchestrationQueryHandler : IReferralBonusOrchestrationQueryHandler
    {
        private readonly IReferralBonusOrchestrationReader referralBonusOrchestrationReader;

        public ReferralBonusOrchestrationQueryHandler(IReferralBonusOrchestrationReader referralBonusOrchestrationReader)
        {
            this.referralBonusOrchestrationReader = referralBonusOrchestrationReader;
        }

        public async Task<ReferralBonusOrchestrationModel>
            HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
            => await referralBonusOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        public async Task<PagedResult<ReferralBonusOrchestrationModel>>
            HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
            => await referralBonusOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        public async Task<ReferralBonusOrchestrationModel>
            HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
            => await referralBonusOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Stops at the first match, so further pages are fetched only while the earlier ones hold
        /// no succeeded run.
        /// </summary>
        public async Task<ReferralBonusOrchestrationModel>
            HandleAsync(ReferralBonusOrchestrationGetLastSuccessfulQuery query,
                CancellationToken cancellationToken = default)
        {
            // A null token asks for the first page; each later pass sends the token returned with
            // the previous page.
            var continuationToken = (string?)null;
            do
            {
                // Goes through this class's own get-all overload, so the reader decides the
                // paging. For example, with twelve runs and the only success at position eight,
                // the search makes two calls.
                var page = await HandleAsync(new OrchestrationSequentialGetAllQuery()
                {
                    PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 5
                    }
                }, cancellationToken).ConfigureAwait(false);

                // A page whose Items is null or empty is skipped, but its token is still followed.
                if (page.Items is not null && page.Items.Any())
                {
                    foreach (var item in page.Items)
                    {
                        if (item.Status == ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum.Succeeded)
                        {
                            return item;
                        }
                    }
                }
                // A null token ends the loop; an empty page that still carries a token keeps it
                // going.
                continuationToken = page.ContinuationToken;
            }
            while (continuationToken is not null);

            // Reached only after every page has been read without a Succeeded item, including when
            // there are no runs at all.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
