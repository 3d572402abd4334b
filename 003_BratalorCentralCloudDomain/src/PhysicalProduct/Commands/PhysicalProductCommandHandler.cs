/*
 * Carries out physical product commands. Each one first checks its input against other query
 * handlers, then either builds or loads the aggregate, applies a request to it, and saves it
 * through the repository, which returns the resulting model. Commands that change an existing
 * product require an ETag on the identifier and pass the whole identifier to LoadAsync. Image
 * uploads store the file through the image repository first, and then record the returned
 * reference on the aggregate. A separate command fills the cache with product details for each
 * currency.
 */
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Currency.Queries;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands
{
  public class PhysicalProductCommandHandler : IPhysicalProductCommandHandler
  {
    private readonly IPhysicalProductQueryHandler physicalProductQueryHandler;
    private readonly IPhysicalProductRepository physicalProductRepository;
    private readonly IPhysicalProductImageRepository physicalProductImageRepository;
    private readonly IPhysicalProductCategoriesQueryHandler physicalProductCategoriesQueryHandler;
    private readonly ICache cache;
    private readonly ICurrencyQueryHandler currencyQueryHandler;

    public PhysicalProductCommandHandler(IPhysicalProductQueryHandler physicalProductQueryHandler, 
        IPhysicalProductRepository physicalProductRepository,
      IPhysicalProductImageRepository physicalProductImageRepository,
      IPhysicalProductCategoriesQueryHandler physicalProductCategoriesQueryHandler,
      ICache cache,
      ICurrencyQueryHandler currencyQueryHandler)
    {
      this.physicalProductQueryHandler = physicalProductQueryHandler;
      this.physicalProductRepository = physicalProductRepository;
      this.physicalProductImageRepository = physicalProductImageRepository;
      this.physicalProductCategoriesQueryHandler = physicalProductCategoriesQueryHandler;
      this.cache = cache;
      this.currencyQueryHandler = currencyQueryHandler;
    }

    public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductAddRequest> command, CancellationToken cancellationToken = default)
    {
      // The id and reference checks run before the aggregate is created. An unknown component
      // handle, category or related product therefore stops the insert before anything is written.
      if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

      // RelatedSoftwareProductIds is not looked up here. The aggregate only checks those ids for
      // duplicates.
      await this.ValidatePhysicalProductIdAsync(command.Identifier.Id, cancellationToken: cancellationToken).ConfigureAwait(false);
      await this.ValidateCategoryIdsAsync(command.Request.CategoryIds, cancellationToken: cancellationToken).ConfigureAwait(false);
      await this.ValidateRelatedPhysicalProductIdsAsync(command.Request.RelatedPhysicalProductIds, cancellationToken: cancellationToken).ConfigureAwait(false);

      var physicalProduct = new PhysicalProductAggregate(command.Identifier, command.Request);
      return await this.physicalProductRepository.InsertAsync(physicalProduct, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductChangeRequest> command, CancellationToken cancellationToken = default)
    {
      if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

      // The ETag is checked before any query or load, so a change without an ETag fails without
      // any I/O.
      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      // Only existence is checked here. Duplicates and a product relating to itself are rejected
      // later, when Apply assigns the aggregate's setters.
      await this.ValidateCategoryIdsAsync(command.Request.CategoryIds, cancellationToken: cancellationToken).ConfigureAwait(false);
      await this.ValidateRelatedPhysicalProductIdsAsync(command.Request.RelatedPhysicalProductIds, cancellationToken: cancellationToken).ConfigureAwait(false);

      var physicalProductWithMetadata = await this.physicalProductRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);

      physicalProductWithMetadata.Aggregate.Apply(command.Request);

      return await this.physicalProductRepository.UpdateAsync(physicalProductWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    private async Task ValidatePhysicalProductIdAsync(string id, CancellationToken cancellationToken = default)
    {
      // A new product's Id must equal the Handle of an existing component. Components with a null
      // or empty Handle are skipped.
      RequiredStringValidator.Validate(id, nameof(id));

      var physicalProductComponents = await this.physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllCharifyComponentsQuery(), cancellationToken: cancellationToken).ConfigureAwait(false);
      var physicalProductComponentIds = new System.Collections.Generic.HashSet<string>();
      // If the query returns null or nothing, the set stays empty and every id is rejected.
      if (physicalProductComponents != null && physicalProductComponents.Any())
      {
        physicalProductComponentIds.UnionWith(physicalProductComponents.Where(p => !string.IsNullOrEmpty(p.Handle)).Select(p => p.Handle));
      }

      // HashSet<string> uses its default comparer here, so the match is ordinal and
      // case-sensitive.
      if (!physicalProductComponentIds.Contains(id))
      {
        throw new ObjectNotFoundException($"Chargify Component {id} does not exist.");
      }
    }

    private async Task ValidateRelatedPhysicalProductIdsAsync(System.Collections.Generic.IEnumerable<string> relatedPhysicalProductIds, CancellationToken cancellationToken = default)
    {
      if (relatedPhysicalProductIds == null || !relatedPhysicalProductIds.Any())
      {
        return;
      }

      // All products are fetched unpaged, and each Id is converted to a string so it can be
      // compared with the requested ids.
      var physicalProductQueryResult = await this.physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllQuery { Paged = false }, cancellationToken: cancellationToken).ConfigureAwait(false);
      var physicalProductIds = new System.Collections.Generic.HashSet<string>();
      if (physicalProductQueryResult != null && physicalProductQueryResult.Items != null && physicalProductQueryResult.Items.Any())
      {
        physicalProductIds.UnionWith(physicalProductQueryResult.Items.Select(p => p.Id.ToString()));
      }

      // This sequence is lazy, so both Any and the message builder evaluate it. Example: requested
      // ["x","y"] against existing {"x"} reports y.
      var missingPhysicalProductIds = relatedPhysicalProductIds.Where(id => !physicalProductIds.Contains(id));

      if (missingPhysicalProductIds.Any())
      {
        throw new ObjectNotFoundException($"Related Physical Products with Ids {missingPhysicalProductIds.ConvertToCommaSeperatedValues()} does not exist.");
      }
    }

    private async Task ValidateCategoryIdsAsync(System.Collections.Generic.IEnumerable<string> categoryIds, CancellationToken cancellationToken = default)
    {
      if (categoryIds == null || !categoryIds.Any())
      {
        return;
      }

      var categories = await this.physicalProductCategoriesQueryHandler.HandleAsync(new PhysicalProductCategoriesGetQuery(), cancellationToken: cancellationToken).ConfigureAwait(false);
      // If Categories is null, the list of known ids is empty, so any requested category fails the
      // check.
      var physicalProductCategoryIds = categories.Categories?.Select(c => c.Id) ?? new System.Collections.Generic.List<string>();
      // Example: requested ["c1","c9"] against known ["c1"] throws and names c9.
      var invalidCategoryIds = categoryIds.Where(id => !physicalProductCategoryIds.Contains(id));
      if (invalidCategoryIds.Any())
      {
        throw new ObjectNotFoundException($"Categories with Id(s) {invalidCategoryIds.ConvertToCommaSeperatedValues()} does not exist");
      }
    }

    public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadImageRequest> command, CancellationToken cancellationToken = default)
    {
      if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
      // The size is checked before the file is stored. A file of exactly 6,000,000 bytes is
      // accepted.
      if (command.Request.File.Length > 6000000) throw new ArgumentException("File cannot be larger than 6,000,000 bytes");

      // The file is stored before the aggregate is loaded. This method does not remove the stored
      // file if LoadAsync or UpdateAsync throws later.
      var imageReference = await this.physicalProductImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false);

      var physicalProductWithMetadata = await this.physicalProductRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
      // The stored reference is wrapped in a change-image request, so the aggregate replaces any
      // existing main image.
      var request = new PhysicalProductChangeImageRequest { Image = imageReference };

      physicalProductWithMetadata.Aggregate.Apply(request);

      return await this.physicalProductRepository.UpdateAsync(physicalProductWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadAdditionalImageRequest> command, CancellationToken cancellationToken = default)
    {
      if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
      if (command.Request.File.Length > 6000000) throw new ArgumentException("File cannot be larger than 6,000,000 bytes");

      // The limit and the order of steps match the main image upload, but here the reference is
      // appended to the additional images.
      var imageReference = await this.physicalProductImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false);

      var physicalProductWithMetadata = await this.physicalProductRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
      var request = new PhysicalProductAddAdditionalImageRequest { AdditionalImage = imageReference };

      physicalProductWithMetadata.Aggregate.Apply(request);

      return await this.physicalProductRepository.UpdateAsync(physicalProductWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveImageRequest> command, CancellationToken cancellationToken = default)
    {
      if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var physicalProductWithMetadata = await this.physicalProductRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
      // A new request is built here rather than reusing command.Request. If the product has no
      // image, the aggregate throws ObjectNotFoundException.
      var request = new PhysicalProductRemoveImageRequest();
      
      // Only the reference on the aggregate is cleared. The image repository is not called.
      physicalProductWithMetadata.Aggregate.Apply(request);

      return await this.physicalProductRepository.UpdateAsync(physicalProductWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveAdditionalImageRequest> command, CancellationToken cancellationToken = default)
    {
      if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var physicalProductWithMetadata = await this.physicalProductRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
     
      // The index is checked by the aggregate, which throws ObjectNotFoundException if it falls
      // outside the current list of additional images.
      physicalProductWithMetadata.Aggregate.Apply(command.Request);

      return await this.physicalProductRepository.UpdateAsync(physicalProductWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task HandleAsync(PhysicalProductCommand<PhysicalProductRefreshCacheForGetAllWithDetailsRequest> command, CancellationToken cancellationToken = default)
    {
      // For each currency get the physical products with details from the source and add to the cache
      var currencies = await this.currencyQueryHandler.HandleAsync(new Currency.Queries.CurrencyGetAllFromCacheQuery(), cancellationToken: cancellationToken).ConfigureAwait(false);
      // With no cached currencies the method returns without writing anything to the cache.
      if (currencies == null || !currencies.Any())
      {
        return;
      }
      
      // Currencies are handled one after another, with one unpaged query for each currency.
      foreach (var currency in currencies)
      {
        var physicalProductsWithDetails = (await this.physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllWithDetailsQuery { Paged = false, Currency = currency.Id }, cancellationToken: cancellationToken).ConfigureAwait(false)).Items;

        // Each currency gets its own key, ending in currency= followed by that currency's Id. The
        // expiry is set 100 years ahead, so entries do not expire in practice.
        this.cache.Add($"physicalproducts.withdetails?currency={currency.Id}", physicalProductsWithDetails, DateTimeOffset.UtcNow.AddYears(100));
      }
    }
  }
}
