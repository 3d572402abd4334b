using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries
{
    /// <inheritdoc/>
    public class SubscriptionCompassImportQueryHandler : ISubscriptionCompassImportQueryHandler
    {
        private readonly ISubscriptionCompassImportRepository repository;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionCompassImportQueryHandler" /> class.
        /// </summary>
        /// <param name="repository">.</param>
        public SubscriptionCompassImportQueryHandler(
            ISubscriptionCompassImportRepository repository)
        {
            this.repository = repository;
        }

        /// <inheritdoc/>
        public async Task<ResourcesPage<SubscriptionCompassImportModel>> HandleAsync(
            SubscriptionCompassImportGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            // A null query would otherwise surface as a NullReferenceException when reading its
            // parameters, so it is rejected up front with the parameter name.
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // Paging and filtering are passed through unchanged; the repository decides page size
            // and ordering.
            return await repository.GetAllAsync(
                    query.QueryParameters, query.PageParameters, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<SubscriptionCompassImportModel> HandleAsync(
            SubscriptionCompassImportGetByIdQuery query,
            CancellationToken cancellationToken = default)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // Whatever the repository does for an unknown id reaches the caller unchanged.
            return await repository.GetByIdAsync(
                    query.Id, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<SubscriptionCompassImportModel>> HandleAsync(
            SubscriptionCompassImportGetBySubscriptionIdQuery query,
            CancellationToken cancellationToken = default)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // The query's SubscriptionId is passed to GetByCustomerIdAsync, so the result set is
            // whatever the repository matches for that id.
            return await repository.GetByCustomerIdAsync(
                    query.SubscriptionId, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
