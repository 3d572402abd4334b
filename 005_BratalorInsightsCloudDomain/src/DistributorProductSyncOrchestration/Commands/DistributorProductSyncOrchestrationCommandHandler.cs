/*
 * Runs the commands of a product stock sync orchestration. Create, rewind and terminate go
 * straight to the orchestration repository. The sync command reads every external product into a
 * map from external product id to in-stock flag, then loads all products of the configured
 * distributor in one unpaged query. On each product it copies differing stock flags onto the
 * purchase options whose id appears in the map. Only products with at least one changed option are
 * written back through the product command handler. The rest count as skipped, and the counts come
 * back in a change model.
 */
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands
{
    public class DistributorProductSyncOrchestrationCommandHandler : IDistributorProductSyncOrchestrationCommandHandler
    {
        private readonly IDistributorProductSyncOrchestrationRepository distributorProductSyncOrchestrationRepository;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IDistributorProductCommandHandler distributorProductCommandHandler;
        /// <summary>
        /// Source of the external stock list that the sync compares purchase options against.
        /// </summary>
        private readonly IJalrezaProductReader jalrezaProductReader;
        /// <summary>
        /// Supplies the one DistributorId used both to load products and to address each update, so
        /// a sync touches only that distributor's products.
        /// </summary>
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;

        public DistributorProductSyncOrchestrationCommandHandler(
            IDistributorProductSyncOrchestrationRepository distributorProductSyncOrchestrationRepository,
            IDistributorProductQueryHandler distributorProductQueryHandler,
            IDistributorProductCommandHandler distributorProductCommandHandler,
            IJalrezaProductReader jalrezaProductReader,
            IDistributorJalrezaConfig distributorJalrezaConfig
        )
        {
            this.distributorProductSyncOrchestrationRepository = distributorProductSyncOrchestrationRepository;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.distributorProductCommandHandler = distributorProductCommandHandler;
            this.jalrezaProductReader = jalrezaProductReader;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
        }

        /// <summary>
        /// Creates a run that has no input, so null is passed to the repository in place of one.
        /// </summary>
        public async Task<DistributorProductSyncOrchestrationModel> HandleAsync(DistributorProductSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            return await distributorProductSyncOrchestrationRepository.CreateAsync(
                null,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Rewinds the run named by the command's identifier and hands the request's reason to the
        /// repository.
        /// </summary>
        public async Task<DistributorProductSyncOrchestrationModel> HandleAsync(
            DistributorProductSyncOrchestrationCommand<OrchestrationRewindRequest> command,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductSyncOrchestrationRepository.RewindAsync(
                command.Identifier,
                command.Request.Reason,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Terminates the run named by the command's identifier, recording the request's reason
        /// through the repository.
        /// </summary>
        public async Task<DistributorProductSyncOrchestrationModel> HandleAsync(
            DistributorProductSyncOrchestrationCommand<OrchestrationTerminateRequest> command,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductSyncOrchestrationRepository.TerminateAsync(
                command.Identifier,
                command.Request.Reason,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns counts rather than an orchestration model. Every loaded product ends either
        /// skipped or updated, so when the method completes, Total equals Updated plus Skipped.
        /// </summary>
        public async Task<DistributorProductSyncOrchestrationChangeModel> HandleAsync(DistributorProductSyncOrchestrationCommand<DistributorProductSyncOrchestrationSyncJalrezaProductsRequest> command, CancellationToken cancellationToken = default)
        {
            var jalrezaProducts = await jalrezaProductReader.GetAllJalrezaProductsAsync().ConfigureAwait(false);

            // With no external data, no products are loaded and an empty change model is returned:
            // all counts are zero and DistributorId is null.
            if (jalrezaProducts == null || !jalrezaProducts.Any())
            {
                return new DistributorProductSyncOrchestrationChangeModel();
            }

            // Maps external product id to in-stock flag, so each purchase option is matched by a
            // direct key lookup.
            var externalProductDictionary = new Dictionary<string, bool>();
            
            foreach (var jalrezaProduct in jalrezaProducts)
            {
                // Dictionary.Add throws on a repeated or null ExternalProductId, so such input
                // stops the sync before any product is loaded or updated.
                externalProductDictionary.Add(jalrezaProduct.ExternalProductId, jalrezaProduct.InStock);
            }
            
            // Paged = false asks for all of the distributor's products at once, so Items holds
            // every product to reconcile.
            var distributorProducts = await distributorProductQueryHandler
                .HandleAsync(new DistributorProductGetAllQuery { DistributorId = distributorJalrezaConfig.DistributorId, Paged = false})
                .ConfigureAwait(false);
            
            int distributorProductsUpdated = 0;
            int distributorProductsSkipped = 0;

            foreach (var distributorProduct in distributorProducts.Items)
            {
                var distributorProductPurchaseOptionUpdated = false;

                // A product without purchase options has nothing to match and counts as skipped.
                if (distributorProduct.PurchaseOptions == null || !distributorProduct.PurchaseOptions.Any())
                {
                    distributorProductsSkipped++;
                    continue;
                }
                
                // The flag passed in is false at this point, so the helper's return alone says
                // whether any option changed. The options themselves are changed in place on
                // distributorProduct.
                distributorProductPurchaseOptionUpdated = UpdatePurchaseOptions(externalProductDictionary, distributorProductPurchaseOptionUpdated, distributorProduct);

                // A product whose options all matched already, or matched nothing, is not written
                // back.
                if (!distributorProductPurchaseOptionUpdated )
                {
                    distributorProductsSkipped++;
                    continue;
                }

                // Sends the whole mutated PurchaseOptions list, so options with no external match
                // are written back as they were loaded. The command also carries the user who
                // issued the sync.
                await distributorProductCommandHandler.HandleAsync(
                    new DistributorProductCommand<DistributorProduct.Commands.Requests.DistributorProductChangePurchaseOptionsRequest>(
                        new DistributorProduct.Commands.DistributorProductIdentifier(distributorJalrezaConfig.DistributorId, distributorProduct.Id),
                        new DistributorProduct.Commands.Requests.DistributorProductChangePurchaseOptionsRequest {
                            PurchaseOptions = distributorProduct.PurchaseOptions
                        },
                        command.CreatedByUserId
                    )
                ).ConfigureAwait(false);
                distributorProductsUpdated++;
            }

            // Example: 10 products loaded, 2 without options and 3 with no changed flag gives
            // Skipped 5, Updated 5 and Total 10.
            return new DistributorProductSyncOrchestrationChangeModel
            {
                DistributorId = distributorJalrezaConfig.DistributorId,
                Total = distributorProducts.Items.Count(),
                Skipped = distributorProductsSkipped,
                Updated = distributorProductsUpdated
            };
        }

        /// <summary>
        /// Sets InStock on each purchase option whose Id is a key in the map and whose current
        /// value is unset or differs. Returns true if it set any option, and otherwise returns the
        /// incoming flag unchanged.
        /// </summary>
        private static bool UpdatePurchaseOptions(
            Dictionary<string, bool> externalProductDictionary,
            bool distributorProductPurchaseOptionUpdated,
            DistributorProductModel distributorProduct
        )
        {
            foreach (var purchaseOption in distributorProduct.PurchaseOptions)
            {
                // Options whose ids are absent from the external data keep their current InStock
                // value.
                if (!externalProductDictionary.ContainsKey(purchaseOption.Id)) continue;
                var isInStock = externalProductDictionary[purchaseOption.Id];

                // An unset InStock always counts as a change. For example, an option with null and
                // an external value of false is set to false and reported as updated.
                if (purchaseOption.InStock.HasValue)
                {
                    if (purchaseOption.InStock.Value == isInStock) continue;
                }

                purchaseOption.InStock = isInStock;
                distributorProductPurchaseOptionUpdated = true;
            }

            return distributorProductPurchaseOptionUpdated;
        }
    }
}
