/*
 * Helpers that bring legacy library items into a distributor's product list as imported products
 * and record progress on a migration's log. ImportProductsAsync drives the product path. It reads
 * every existing product of the distributor through GetAllProductsAsync and skips legacy items
 * that were already imported. It cleans each remaining name with GetProductName, makes the name
 * unique with FixDuplicateName, sends an import command, and then writes one summary entry through
 * CreateLogEntryAsync. That log write reloads the migration aggregate each time and stops the work
 * with OperationCanceledException once the migration is marked as canceling.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Migration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Migration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Migrators
{
    public class DistributorsMigrator
    {
        /// <summary>
        /// Only ILegacyLibraryReader and IMigrationReader are stored without being read by any
        /// method shown here. The other handlers and the repository are used by the helpers below.
        /// </summary>
        private readonly ILegacyLibraryReader legacyLibraryReader;
        private readonly IMigrationRepository migrationRepository;
        private readonly IMigrationReader migrationReader;
        private readonly IDistributorCommandHandler distributorCommandHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IDistributorProductCommandHandler distributorProductCommandHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;

        public DistributorsMigrator
        (
            ILegacyLibraryReader legacyLibraryReader,
            IMigrationRepository migrationRepository,
            IMigrationReader migrationReader,
            IDistributorCommandHandler distributorCommandHandler,
            IDistributorQueryHandler distributorQueryHandler,
            IDistributorProductCommandHandler distributorProductCommandHandler,
            IDistributorProductQueryHandler distributorProductQueryHandler
        )
        {
            this.legacyLibraryReader = legacyLibraryReader;
            this.migrationRepository = migrationRepository;
            this.migrationReader = migrationReader;
            this.distributorCommandHandler = distributorCommandHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.distributorProductCommandHandler = distributorProductCommandHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
        }
        public async Task MigrateAsync(string migrationId, System.Threading.CancellationToken cancellationToken = default)
        {
            await Task.Delay(100).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the trimmed name, or that name with the first free " (n)" suffix, counting up
        /// from 2. Names are compared in lower case, so the set passed in must hold lower-cased
        /// names. For example, if the set holds "widget" and "widget (2)", then " Widget " becomes
        /// "Widget (3)". The caller must add the result to the set itself.
        /// </summary>
        private static string FixDuplicateName(HashSet<string> currentNamesHashSet, string name)
        {
            // The name is checked again after trimming, because trimming can shorten the value
            // that was checked first.
            RequiredStringValidator.Validate(name, nameof(name));
            name = name.Trim();
            RequiredStringValidator.Validate(name, nameof(name));

            if (!currentNamesHashSet.Contains(name.ToLowerInvariant()))
            {
                return name;
            }

            var nameIndex = 2;
            while (true)
            {
                var newName = $"{name} ({nameIndex})";

                if (!currentNamesHashSet.Contains(newName.ToLowerInvariant()))
                {
                    name = newName;
                    break;
                }

                nameIndex++;
            }

            return name;
        }

        private async Task ImportProductsAsync(string distributorId, IEnumerable<LegacyLibraryItemModel> legacyProducts, string migrationId, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null or empty list returns before any query or log write is made.
            if (legacyProducts == null || !legacyProducts.Any())
            {
                return;
            }

            var count = 0;

            var currentProducts = await GetAllProductsAsync(distributorId, cancellationToken).ConfigureAwait(false);
            // The lookup is keyed by legacy id, so items imported in an earlier run are skipped
            // and a rerun does not create duplicates. ToDictionary throws if two existing products
            // share the same legacy id.
            var productLegacyIdDictionary = currentProducts.Where(i => i.LegacyId != null).ToDictionary(i => i.LegacyId);
            // The lower-cased names of existing products seed the uniqueness check used by
            // FixDuplicateName.
            var currentNamesHashSet = new HashSet<string>(currentProducts.Select(v => v.Name.ToLowerInvariant()));

            foreach (var item in legacyProducts)
            {
                // The skip test uses the legacy item's Id. Skipped items do not touch the name set
                // and are not counted.
                if (productLegacyIdDictionary.ContainsKey(item.Id))
                {
                    continue;
                }

                var name = GetProductName(item.Name);

                name = FixDuplicateName(currentNamesHashSet, name);
                // Each accepted name is added at once, so two legacy items with the same cleaned
                // name in this batch become "X" and "X (2)".
                currentNamesHashSet.Add(name.ToLowerInvariant());

                await this.distributorProductCommandHandler.HandleAsync
                (
                    new DistributorProductCommand<DistributorProductImportRequest>
                    (
                        new DistributorProductIdentifier
                        {
                            DistributorId = distributorId,
                        },
                        new DistributorProductImportRequest
                        {
                            LegacyId = item.Id,
                            Name = name,
                            Description = item.Description,
                            ClientRestrictions = item.ClientRestrictions,
                            Signature = item.Signature,
                            Linked = item.Linked,
                            LegacyImage = item.Graphic
                        }
                    ),
                    cancellationToken
                ).ConfigureAwait
                (
                    false
                );

                count++;
            }

            // A log entry is written only when at least one product was imported, which also
            // avoids loading the migration aggregate when nothing changed.
            if (count > 0)
            {
                await CreateLogEntryAsync(migrationId, $"Added {count} product to Distributor {distributorId}", cancellationToken).ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Strips a short prefix that ends in a hyphen. For example, "AB - Widget" has its hyphen
        /// at index 3, which is not above 5, so the result is "Widget". In "Premium-Widget" the
        /// hyphen is at index 7, so that name is only trimmed. A null or empty name is returned as
        /// it is.
        /// </summary>
        private string GetProductName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            name = name.Trim();

            // Only the first hyphen is looked at. In "A-B-C" the result is "B-C".
            var minusIndex = name.IndexOf("-", System.StringComparison.InvariantCulture);

            if (minusIndex == -1)
            {
                return name;
            }

            if (minusIndex > 5)
            {
                return name;
            }

            if (name.Length < minusIndex + 1)
            {
                return name;
            }

            // The text after the hyphen is trimmed again, so spaces around the hyphen are dropped.
            name = name.Substring(minusIndex + 1).Trim();

            return name;
        }

        /// <summary>
        /// Follows continuation tokens until the handler returns a null token, and gathers every
        /// page into one list. The first request sends a null token. No MaxItemCount is set, so the
        /// handler decides the page size.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetAllProductsAsync(string distributorId, System.Threading.CancellationToken cancellationToken = default)
        {
            var productsList = new List<DistributorProductModel>();

            string continuationToken = default;

            while (true)
            {
                var filteredProductsPageResult = await this.distributorProductQueryHandler.HandleAsync
                (
                    new DistributorProductGetAllQuery
                    {
                        DistributorId = distributorId,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        {
                            ContinuationToken = continuationToken
                        }
                    }, cancellationToken
                ).ConfigureAwait
                (
                    false
                );

                // Empty or null pages are tolerated. Paging continues as long as a token comes
                // back.
                if (filteredProductsPageResult.Items != null && filteredProductsPageResult.Items.Any())
                {
                    productsList.AddRange(filteredProductsPageResult.Items);
                }

                if (filteredProductsPageResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = filteredProductsPageResult.ContinuationToken;
            }

            return productsList;
        }

        /// <summary>
        /// Loads the migration aggregate, applies a log entry request and saves it. Each call is a
        /// full load and update, so a change in migration state between calls is seen by the next
        /// call.
        /// </summary>
        private async Task CreateLogEntryAsync
        (
            string migrationId,
            string text,
            System.Threading.CancellationToken cancellationToken = default
        )
        {
            var aggregateRoot = await this.migrationRepository.LoadAsync
            (
                new MigrationIdentifier(migrationId),
                cancellationToken
            ).ConfigureAwait
            (
                false
            );

            // The canceling check runs before the entry is applied, so a migration marked as
            // canceling gets no further log entries. The exception then ends the caller's import
            // loop at its next log write.
            ThrowIfCanceling(aggregateRoot.Aggregate.State);

            aggregateRoot.Aggregate.Apply
            (
                new MigrationCreateLogEntryRequest
                {
                    Text = text
                }
            );

            await this.migrationRepository.UpdateAsync
            (
                aggregateRoot,
                default(string),
                default(System.DateTime?),
                cancellationToken
            ).ConfigureAwait
            (
                false
            );
        }

        /// <summary>
        /// Pages through distributors filtered to those with a legacy id, up to 1000 per request,
        /// and stops when no continuation token is returned.
        /// </summary>
        private async Task<IEnumerable<DistributorModel>> GetAllDistributorsWithLegacyIdAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            var distributorList = new List<DistributorModel>();

            string continuationToken = default;

            while (true)
            {
                var filteredPageResult = await this.distributorQueryHandler.HandleAsync
                (
                    new DistributorGetAllQuery
                    {
                        HasLegacyId = true,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        }
                    }, cancellationToken
                ).ConfigureAwait
                (
                    false
                );

                // A page with null or no items adds nothing, and the loop still follows its token.
                if (filteredPageResult.Items != null && filteredPageResult.Items.Any())
                {
                    distributorList.AddRange(filteredPageResult.Items);
                }

                if (filteredPageResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = filteredPageResult.ContinuationToken;
            }

            return distributorList;
        }

        /// <summary>
        /// Only the Canceling state throws. Every other state lets the caller go on.
        /// </summary>
        private static void ThrowIfCanceling(MigrationStateEnum state)
        {
            if (state == MigrationStateEnum.Canceling)
            {
                throw new System.OperationCanceledException();
            }
        }
    }
}
