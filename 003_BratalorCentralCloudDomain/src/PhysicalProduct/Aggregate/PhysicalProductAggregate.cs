/*
 * Holds one physical product's state and enforces its rules as requests are applied. The public
 * constructor builds a new product from an add request, and each Apply overload changes one aspect
 * of the product. Every list assignment goes through a property setter that turns an empty list
 * into null and rejects duplicate ids, so the rules hold however the list is set. Id has to be set
 * before RelatedPhysicalProductIds, because that setter rejects the product's own Id.
 */
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Aggregate
{
  public class PhysicalProductAggregate : IAggregate
  {
    private string id;
    private IEnumerable<string> categoryIds;
    private IEnumerable<string> relatedPhysicalProductIds;
    private IEnumerable<string> relatedSoftwareProductIds;

    /// <summary>
    /// This constructor is private, so outside code must go through the public constructor, which
    /// chains to it.
    /// </summary>
    private PhysicalProductAggregate()
    {
      this.InternalOnly = false;
    }

    [Identifier("PhysicalProducts")]
    public string Id
    {
      get => this.id;
      private set
      {
        RequiredStringValidator.Validate(value, nameof(this.Id));

        this.id = value;
      }
    }

    public MasterAndHtmlImageValueObject Image { get; private set; }

    public IEnumerable<MasterAndHtmlImageValueObject> AdditionalImages { get; private set; }

    public bool Archived { get; private set; }

    public bool InternalOnly { get; private set; }

    public IEnumerable<string> CategoryIds
    {
      get => this.categoryIds;
      set
      {
        if (value == null || !value.Any())
        {
          this.categoryIds = null;
          return;
        }

        // Example: ["a","b","a"] has 2 distinct values out of 3, so it throws.
        if (value.Distinct().Count() != value.Count())
        {
          throw new InvalidOperationException($"Category Ids must be unique.");
        }

        this.categoryIds = value;
      }
    }

    public IEnumerable<string> RelatedPhysicalProductIds
    {
      get => this.relatedPhysicalProductIds;
      set
      {
        if (value == null || !value.Any())
        {
          this.relatedPhysicalProductIds = null;
          return;
        }

        if (value.Distinct().Count() != value.Count())
        {
          throw new InvalidOperationException($"Related Physical Product Ids must be unique.");
        }

        // This relies on Id already being set: if Id were still null, the product's own id would
        // pass this check.
        if (value.Contains(this.Id))
        {
          throw new InvalidOperationException($"Related Physical Product Ids must not include the current Physical Product Id.");
        }

        this.relatedPhysicalProductIds = value;
      }
    }

    public IEnumerable<string> RelatedSoftwareProductIds
    {
      get => this.relatedSoftwareProductIds;
      set
      {
        if (value == null || !value.Any())
        {
          this.relatedSoftwareProductIds = null;
          return;
        }

        if (value.Distinct().Count() != value.Count())
        {
          throw new InvalidOperationException($"Related Software Product Ids must be unique.");
        }

        this.relatedSoftwareProductIds = value;
      }
    }

    public PhysicalProductAggregate(PhysicalProductIdentifier identifier, PhysicalProductAddRequest request) : this()
    {
      this.Id = identifier.Id;
      this.InternalOnly = request.InternalOnly;
      this.Archived = false;
      // These are assigned after Id on purpose, so that the self-reference check in
      // RelatedPhysicalProductIds compares against the real Id.
      this.CategoryIds = request.CategoryIds;
      this.RelatedPhysicalProductIds = request.RelatedPhysicalProductIds;
      this.RelatedSoftwareProductIds = request.RelatedSoftwareProductIds;
    }

    /// <summary>
    /// Every field is overwritten, so a list left null or empty in the request clears the stored
    /// list.
    /// </summary>
    public void Apply(PhysicalProductChangeRequest request)
    {
      this.InternalOnly = request.InternalOnly;
      this.Archived = request.Archived;
      this.CategoryIds = request.CategoryIds;
      this.RelatedPhysicalProductIds = request.RelatedPhysicalProductIds;
      this.RelatedSoftwareProductIds = request.RelatedSoftwareProductIds;
    }

    public void Apply(PhysicalProductChangeImageRequest request)
    {
      this.Image = new MasterAndHtmlImageValueObject(request.Image);
    }

    public void Apply(PhysicalProductAddAdditionalImageRequest request)
    {
      if (this.AdditionalImages == null)
      {
        this.AdditionalImages = new List<MasterAndHtmlImageValueObject>();
      }

      // Append gives back a new sequence with the image at the end, and the property now holds
      // that sequence.
      this.AdditionalImages = this.AdditionalImages.Append(new MasterAndHtmlImageValueObject(request.AdditionalImage));
    }

    public void Apply(PhysicalProductRemoveImageRequest request)
    {
      if (this.Image == null) throw new ObjectNotFoundException("Image not found");
      
      this.Image = null;
    }

    public void Apply(PhysicalProductRemoveAdditionalImageRequest request)
    {
      // A null list counts as 0 images, so every index fails here. With 3 images, indexes 0 to 2
      // are accepted and index 3 throws.
      if (request.AdditionalImageIndex < 0 || request.AdditionalImageIndex >= (this.AdditionalImages?.Count() ?? 0))
      {
        throw new ObjectNotFoundException($"Additional Image at index {request.AdditionalImageIndex} not found");
      }

      // The images are copied into a List so that RemoveAt can be used. Removing the last image
      // leaves an empty list, not null.
      var images = this.AdditionalImages.ToList();
      images.RemoveAt(request.AdditionalImageIndex);
      this.AdditionalImages = images;
    }
  }
}
