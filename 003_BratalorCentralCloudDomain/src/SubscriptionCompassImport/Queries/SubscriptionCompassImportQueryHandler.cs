/*
 * Serves three read queries for subscription compass import records. The get-by-id and get-all
 * queries go to the reader, and each returned model then has its calculated properties filled in
 * by SubscriptionCompassImportPropertyCalculator. The get-by-subscription query goes to the
 * repository instead and returns its results without running the calculator.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Infrastructure;

using ZettaVision.CloudCore.Domain;


using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries
{
    public class SubscriptionCompassImportQueryHandler : ISubscriptionCompassImportQueryHandler
    {
        private readonly ISubscriptionCompassImportReader reader;
        private readonly ISubscriptionCompassImportRepository repository;

        public SubscriptionCompassImportQueryHandler(ISubscriptionCompassImportReader reader, ISubscriptionCompassImportRepository repository)
        {
            this.reader = reader;
            this.repository = repository;
        }

        public async Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var queryResult = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // Calculated properties are added in place before the model is returned, so callers
            // receive them already filled.
            SubscriptionCompassImportPropertyCalculator.AddProperties(queryResult);

            return queryResult;
        }

        public async Task<PagedResult<SubscriptionCompassImportModel>> HandleAsync(SubscriptionCompassImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var queryResult = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // A null or empty Items collection skips the loop, and the paged result is returned
            // unchanged.
            if (queryResult.Items != null && queryResult.Items.Any())
            {
                foreach (var item in queryResult.Items)
                {
                    SubscriptionCompassImportPropertyCalculator.AddProperties(item);
                }
            }

            return queryResult;
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<SubscriptionCompassImportModel>> HandleAsync(
            SubscriptionCompassImportGetBySubscriptionIdQuery query,
            CancellationToken cancellationToken = default)
        {
            // A null query is rejected here, before query.SubscriptionId is read.
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // The subscription id is passed as the repository's customer id argument.
            return await repository.GetByCustomerIdAsync(
                    query.SubscriptionId, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
