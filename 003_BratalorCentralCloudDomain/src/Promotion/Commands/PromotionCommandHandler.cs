/*
 * Handles create and change commands for promotions by validating the request, checking it against
 * other services, writing the aggregate through the repository and returning the stored model with
 * Active computed. Create resolves the product family by handle first, because its Id scopes the
 * coupon check and is copied into the aggregate request. Change reads the product family Id from
 * the loaded aggregate instead. Both paths share the private validators for the unique name, the
 * per-product library names and the coupon IDs. Each validator throws on the first failure, and
 * the insert or update comes after all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Coupon.Queries;
using Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Promotion.Infrastructure;
using Bratalor.Central.Cloud.Domain.Promotion.Queries;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Chargify.Domain.ProductFamily;
using Bratalor.Chargify.Domain.ProductFamily.Queries;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands
{
    public class PromotionCommandHandler : IPromotionCommandHandler
    {
        private readonly IPromotionQueryHandler promotionQueryHandler;
        private readonly IPromotionRepository promotionRepository;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly IProductFamilyWebClient productFamilyWebClient;
        private readonly ICouponQueryHandler couponQueryHandler;

        public PromotionCommandHandler(
            IPromotionQueryHandler promotionQueryHandler,
            IPromotionRepository promotionRepository,
            ISoftwareProductQueryHandler softwareProductQueryHandler,
            IProductFamilyWebClient productFamilyWebClient,
            ICouponQueryHandler couponQueryHandler)
        {
            this.promotionQueryHandler = promotionQueryHandler;
            this.promotionRepository = promotionRepository;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.productFamilyWebClient = productFamilyWebClient;
            this.couponQueryHandler = couponQueryHandler;
        }

        public async Task<Models.PromotionModel> HandleAsync(PromotionCommand<PromotionCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            RequiredStringValidator.Validate(command.Request.ProductFamilyHandle, nameof(command.Request.ProductFamilyHandle));

            // A fresh Id is written into the command's own identifier object, and that same
            // identifier is later passed to the aggregate constructor.
            command.Identifier.Id = GuidId.GetNewId();

            // Resolved before the coupon check because the family's Id scopes that check and is
            // stored on the aggregate as ProductFamilyId; the create request carries only the
            // handle.
            var productFamily = await productFamilyWebClient
                .HandleAsync(new ProductFamilyGetByHandleQuery {Handle = command.Request.ProductFamilyHandle}, cancellationToken)
                .ConfigureAwait(false);

            // With a null id, the name is accepted only when the query returns no promotions for
            // it, unless a returned item's Id is itself null.
            await ValidateUniqueNameAsync(command.Request.Name, null, cancellationToken: cancellationToken).ConfigureAwait(false);
            await ValidateLibraryNamesAsync(
                command.Request.Compass2LibraryNames,
                command.Request.Compass5LibraryNames,
                command.Request.BalanceLibraryNames,
                command.Request.LucidLibraryNames).ConfigureAwait(false);
            await ValidateCouponIdsAsync(command.Request.CouponIds, productFamily.Id.ToString(), cancellationToken).ConfigureAwait(false);

            // Every field is copied one to one from the create request, and only ProductFamilyId
            // is added. A new field on the create request must also be copied here, or it never
            // reaches the aggregate.
            var commandRequest = new PromotionCreateForAggregateRequest
                                 {
                                     Name = command.Request.Name,
                                     ProductFamilyHandle = command.Request.ProductFamilyHandle,
                                     ProductFamilyId = productFamily.Id.ToString(),
                                     CouponIds = command.Request.CouponIds,
                                     StartDate = command.Request.StartDate,
                                     EndDate = command.Request.EndDate,
                                     AllowPickUp = command.Request.AllowPickUp,
                                     AllowMonthlySubscription = command.Request.AllowMonthlySubscription,
                                     AllowYearlySubscription = command.Request.AllowYearlySubscription,
                                     SoftwareProductIds = command.Request.SoftwareProductIds,
                                     Compass2LibraryNames = command.Request.Compass2LibraryNames,
                                     Compass5LibraryNames = command.Request.Compass5LibraryNames,
                                     BalanceLibraryNames = command.Request.BalanceLibraryNames,
                                     LucidLibraryNames = command.Request.LucidLibraryNames,
                                     FreeTrialDays = command.Request.FreeTrialDays,
                                     FreeTrialEndDate = command.Request.FreeTrialEndDate,
                                     BlockReferrals = command.Request.BlockReferrals,
                                     BlockHandCradle = command.Request.BlockHandCradle,
                                 };

            var aggregate = new Aggregate.PromotionAggregate(command.Identifier, commandRequest);
            var model = await promotionRepository.InsertAsync(aggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
            // Active is computed on the returned model against the current UTC time after the
            // write.
            CalculatedProperties.PromotionPropertyCalculator.AddProperties(model);
            return model;
        }

        public async Task<Models.PromotionModel> HandleAsync(PromotionCommand<PromotionChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The change path needs both Id and ETag, and the ETag travels inside the identifier
            // into LoadAsync.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            // Passing the promotion's own Id lets it keep its current name, because a returned
            // match with that Id is accepted.
            await ValidateUniqueNameAsync(command.Request.Name, command.Identifier.Id, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
            await ValidateLibraryNamesAsync(
                command.Request.Compass2LibraryNames,
                command.Request.Compass5LibraryNames,
                command.Request.BalanceLibraryNames,
                command.Request.LucidLibraryNames).ConfigureAwait(false);

            // Loaded before the coupon check because coupons are validated against the product
            // family stored on the aggregate; the change request has no product family field.
            var aggregateWithMetadata = await promotionRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            await ValidateCouponIdsAsync(command.Request.CouponIds, aggregateWithMetadata.Aggregate.ProductFamilyId, cancellationToken).ConfigureAwait(false);
            // The request is applied to the loaded aggregate only after every check has passed,
            // and UpdateAsync receives the aggregate together with its loaded metadata.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            var model = await promotionRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
            CalculatedProperties.PromotionPropertyCalculator.AddProperties(model);
            return model;
        }

        private async Task ValidateCouponIdsAsync(IEnumerable<string> couponIds, string productFamilyId, CancellationToken cancellationToken)
        {
            // The family Id is checked before the empty test, so a blank family Id throws even
            // when no coupons were requested.
            RequiredStringValidator.Validate(productFamilyId, nameof(productFamilyId));

            if (couponIds == null || !couponIds.Any())
            {
                return;
            }

            // Duplicates count toward the limit, so ten copies of one ID pass but eleven IDs of
            // any kind throw.
            if (couponIds.Count() > 10)
            {
                throw new ArgumentException("CouponIds cannot contain more than 10.");
            }

            // A single unpaged query filters by the requested Ids and the product family together,
            // and any requested ID absent from its result fails in the loop below.
            var coupons = await couponQueryHandler.HandleAsync(new CouponGetAllQuery
                                                               {
                                                                   Paged = false,
                                                                   Ids = couponIds,
                                                                   ProductFamilyId = productFamilyId
                                                               }, cancellationToken)
                                                  .ConfigureAwait(false);

            // A null result or null Items is treated as no coupons found, so every requested ID
            // then throws; for example, with IDs a and b requested and only a returned, the error
            // names coupon b.
            var couponIdsFound = coupons?.Items == null ? new List<string>() : coupons.Items.Select(c => c.Id).ToList();
            foreach (var couponId in couponIds)
            {
                if (!couponIdsFound.Contains(couponId))
                {
                    throw new ObjectNotFoundException($"Coupon {couponId} not found");
                }
            }
        }

        /// <summary>
        /// Each library list is checked against its own fixed software product ID, in this order,
        /// so the first list containing an unknown name decides the exception; null or empty lists
        /// are skipped.
        /// </summary>
        private async Task ValidateLibraryNamesAsync(IEnumerable<string> compass2LibraryNames, IEnumerable<string> compass5LibraryNames,
                                                     IEnumerable<string> balanceLibraryNames, IEnumerable<string> lucidLibraryNames)
        {
            await ValidateProductLibraryNamesAsync(compass2LibraryNames, "compass2").ConfigureAwait(false);
            await ValidateProductLibraryNamesAsync(compass5LibraryNames, "compass5").ConfigureAwait(false);
            await ValidateProductLibraryNamesAsync(balanceLibraryNames, "balance").ConfigureAwait(false);
            await ValidateProductLibraryNamesAsync(lucidLibraryNames, "link_business").ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the product's library catalog once, then requires each requested name to match a
        /// catalog entry by exact, case-sensitive Name comparison.
        /// </summary>
        private async Task ValidateProductLibraryNamesAsync(IEnumerable<string> libraryNames, string softwareProductId)
        {
            RequiredStringValidator.Validate(softwareProductId, nameof(softwareProductId));

            if (libraryNames == null || !libraryNames.Any())
            {
                return;
            }

            // This method receives no token, so the catalog query runs with CancellationToken.None
            // and the caller's cancellation does not reach it.
            var librariesModels = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetAllLibrariesFromCacheQuery
                                                                                {
                                                                                    Id = softwareProductId
                                                                                }, CancellationToken.None)
                                                                   .ConfigureAwait(false);
            foreach (var libraryName in libraryNames)
            {
                // A null catalog gives null for every name, so the first name throws not-found. If
                // two catalog entries share the requested name, SingleOrDefault throws
                // InvalidOperationException instead of ObjectNotFoundException.
                var libraryExists = librariesModels?.SingleOrDefault(l => l.Name == libraryName);
                if (libraryExists == null)
                {
                    throw new ObjectNotFoundException($"Library {libraryName} not found for software product {softwareProductId}");
                }
            }
        }

        private async Task ValidateUniqueNameAsync(string name, string id, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(name, nameof(name));

            var result = await promotionQueryHandler.HandleAsync(new PromotionGetAllQuery
            {
                Name = name,
                Paged = false
            }, cancellationToken: cancellationToken).ConfigureAwait(false);

            // The name is accepted when the query returns nothing for it or when any returned item
            // has the given id. Renaming promotion X to a name held only by X passes, while a name
            // held by Y throws. A result holding both X and Y passes because X is present.
            if (result.Items == null ||
                !result.Items.Any() ||
                result.Items.Any(item => item.Id == id))
            {
                return;
            }

            // AddToData adds an Error entry and a Name entry to the exception before it is thrown.
            throw new ObjectAlreadyExistsException($"Promotion with name {name} is already in use.")
                .AddToData("Error", "PromotionNameAlreadyExists")
                .AddToData("Name", name);
        }
    }
}
