/*
 * Represents one distributor's product as an aggregate whose property setters enforce its rules,
 * so every assignment passes the same checks. It can be built from a create request or an import
 * request, and the Apply overloads change it afterwards. The create constructor, the import
 * constructor and the full-change Apply all end with a combined length check over the description
 * and its sections. The add and remove Apply methods copy the category or region list, change the
 * copy and assign it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate
{
	public class DistributorProductAggregate : IAggregate
	{
		[Identifier("Distributors")]
		public string DistributorId
		{
			get { return this.distributorId; }
			private set
			{
				RequiredStringValidator.Validate(value, "DistributorId");
				this.distributorId = value;
			}
		}
		private string distributorId;

		[Identifier("DistributorProducts")]
		public string Id
		{
			get { return this.id; }
			private set
			{
				RequiredStringValidator.Validate(value, "Id");
				this.id = value;
			}
		}
		private string id;

		public string Name
		{
			get { return this.name; }
			private set
			{
				RequiredStringValidator.Validate(value, "Name");
				this.name = value;
			}
		}

		private string name;

		public string LongDescription { get; private set; }

		public string ShortDescription { get; private set; }

		public string Description
		{
			get { return this.description; }
			// Empty strings are stored as null, so readers only need to test for null.
			set { this.description = string.IsNullOrEmpty(value) ? null : value; }
		}
		private string description = null;

		public IEnumerable<DescriptionSectionEntity> DescriptionSections
		{
			get { return this.descriptionSections; }
			set
			{
				// A null list is accepted; otherwise repeated section Ids throw, e.g. Ids a, b, a
				// give 3 items but only 2 distinct.
				if (value != null)
				{
					if (value.Select(s => s.Id).Distinct().Count() != value.Count())
					{
						throw new InvalidOperationException("DescriptionSection Ids must be unique");
					}
				}

				this.descriptionSections = value;
			}
		}
		private IEnumerable<DescriptionSectionEntity> descriptionSections;

		public MasterAndHtmlImageValueObject Image { get; private set; }

		public IEnumerable<string> RegionIds { get; private set; }

		public IEnumerable<string> CategoryIds { get; private set; }

		public string Signature
		{
			get { return this.signature; }
			private set
			{
				SignatureValidator.Validate(value, "Signature");
				this.signature = value;
			}
		}
		private string signature;

		public bool Linked { get; private set; }

		public ClientRestrictionsValueObject ClientRestrictions { get; private set; }

		public bool Archived { get; private set; }

		public string LegacyId { get; private set; }

		public IEnumerable<DistributorProductDosageOptionValueObject> DosageOptions
		{
			get { return this.dosageOptions; }
			set
			{
				// Null and empty both clear the field to null, so an empty list is never stored
				// and the default rule below only applies to non-empty input.
				if (value == null || !value.Any())
				{
					this.dosageOptions = null;
					return;
				}

				// Exactly one option must be the default: two defaults or none throw.
				if (value.Count(o => o.Default) != 1)
				{
					throw new ArgumentException("DosageOptions if it is not null it must have one and only one default.");
				}

				// Options are compared by a joined key, e.g. Amount "1", TypeId "t", IntervalId
				// "i" gives "1-t-i", and a second option with the same key throws.
				if (value.Select(o => o.Amount + '-' + o.TypeId + '-' + o.IntervalId).Distinct().Count() != value.Count())
				{
					throw new ArgumentException("DosageOptions must be unique. Uniqueness is define with Amount, TypeId, and IntervalId.");
				}

				this.dosageOptions = value;
			}
		}
		private IEnumerable<DistributorProductDosageOptionValueObject> dosageOptions;

		public IEnumerable<DistributorProductPurchaseOptionValueObject> PurchaseOptions
		{
			get { return this.purchaseOptions; }
			set
			{
				// Same empty-to-null rule as DosageOptions; only the Id must be unique, other
				// fields may repeat.
				if (value == null || !value.Any())
				{
					this.purchaseOptions = null;
					return;
				}

				if (value.Select(o => o.Id).Distinct().Count() != value.Count())
				{
					throw new ArgumentException("PurchaseOptions must have a unique Id with in the product.");
				}

				this.purchaseOptions = value;
			}
		}
		private IEnumerable<DistributorProductPurchaseOptionValueObject> purchaseOptions;

		/// <summary>
		/// Creates an instance without running any of the setter checks.
		/// </summary>
		private DistributorProductAggregate() { }

		/// <summary>
		/// Each assignment below runs its property's validator, so a missing Name or an invalid
		/// Signature throws before the object is returned.
		/// </summary>
		public DistributorProductAggregate(DistributorProductIdentifier identifier, DistributorProductCreateForAggregateRequest request)
		{
			this.DistributorId = identifier.DistributorId;
			this.Id = identifier.Id;
			this.Name = request.Name;
			this.LongDescription = request.LongDescription;
			this.ShortDescription = request.ShortDescription;
			this.Description = request.Description;
			// Null request lists stay null through the ?. operator; non-null ones are mapped into
			// entities or value objects before the setters check them.
			this.DescriptionSections = request.DescriptionSections?.Select(s => new DescriptionSectionEntity(s));
			this.RegionIds = request.RegionIds;
			this.CategoryIds = request.CategoryIds;
			this.Linked = request.Linked;
			this.Signature = request.Signature;
			this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
			this.DosageOptions = request.DosageOptions?.Select(o => new DistributorProductDosageOptionValueObject(o));
			this.PurchaseOptions = request.PurchaseOptions?.Select(o => new DistributorProductPurchaseOptionValueObject(o));
			this.Archived = request.Archived;

			this.ValidateDescriptionAndDescriptionSectionsLength();
		}

		/// <summary>
		/// The import path sets no LongDescription, ShortDescription, DescriptionSections,
		/// DosageOptions or PurchaseOptions, so those stay null, but it does carry LegacyId and
		/// Image.
		/// </summary>
		public DistributorProductAggregate(DistributorProductIdentifier identifier, DistributorProductImportForAggregateRequest request)
		{
			this.DistributorId = identifier.DistributorId;
			this.Id = identifier.Id;
			this.Name = request.Name;
			this.Description = request.Description;
			this.RegionIds = request.RegionIds;
			this.CategoryIds = request.CategoryIds;
			this.Linked = request.Linked;
			// A null signature is replaced by a generated one; any other value, empty included,
			// goes to the validator as given.
			this.Signature = request.Signature ?? SignatureGenerator.Generate();
			this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
			this.Archived = request.Archived;
			this.LegacyId = request.LegacyId;
			this.Image = request.Image == null ? null : new MasterAndHtmlImageValueObject(request.Image);

			this.ValidateDescriptionAndDescriptionSectionsLength();
		}

		/// <summary>
		/// Adds the description length to the text lengths of all sections, counting null text as
		/// 0; for example 8000 + 3000 + 1500 = 12500 exceeds 12000 and throws, while exactly 12000
		/// passes.
		/// </summary>
		private void ValidateDescriptionAndDescriptionSectionsLength()
		{
			var descriptionLength = this.Description?.Length ?? 0;
			var descriptionSectionsLength = this.DescriptionSections?.Sum(s => s.Text?.Length ?? 0) ?? 0;

			if ((descriptionLength + descriptionSectionsLength) > 12000)
			{
				throw new InvalidOperationException("Description and Description Sections together cannot be longer than 12000 characters.");
			}
		}

		/// <summary>
		/// Replaces every editable field at once, so a null in the request clears that field;
		/// DistributorId, Id, Signature, Linked, LegacyId and Image are left as they are.
		/// </summary>
		public void Apply(DistributorProductChangeRequest request)
		{
			this.Name = request.Name;
			this.LongDescription = request.LongDescription;
			this.ShortDescription = request.ShortDescription;
			this.Description = request.Description;
			this.DescriptionSections = request.DescriptionSections?.Select(s => new DescriptionSectionEntity(s));
			this.RegionIds = request.RegionIds;
			this.CategoryIds = request.CategoryIds;
			this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
			this.Archived = request.Archived;
			this.DosageOptions = request.DosageOptions?.Select(o => new DistributorProductDosageOptionValueObject(o));
			this.PurchaseOptions = request.PurchaseOptions?.Select(o => new DistributorProductPurchaseOptionValueObject(o));

			this.ValidateDescriptionAndDescriptionSectionsLength();
		}

		/// <summary>
		/// An Id already present returns early and leaves the list untouched; otherwise a new list
		/// with the Id appended replaces the old one, and a null list becomes a one-item list.
		/// </summary>
		public void Apply(DistributorProductAddCategoryIdRequest request)
		{
			RequiredStringValidator.Validate(request.CategoryId, "CategoryId");

			var categoryIds = this.CategoryIds == null ? new List<string>() : new List<string>(this.CategoryIds);

			if(categoryIds.Contains(request.CategoryId))
			{
				return;
			}

			categoryIds.Add(request.CategoryId);
			this.CategoryIds = categoryIds;
		}

		public void Apply(DistributorProductRemoveCategoryIdRequest request)
		{
			RequiredStringValidator.Validate(request.CategoryId, "CategoryId");

			// Removing from a null list, or removing an absent Id, returns without change;
			// List.Remove drops only the first matching entry.
			var categoryIds = this.CategoryIds == null ? new List<string>() : new List<string>(this.CategoryIds);

			if(!categoryIds.Contains(request.CategoryId))
			{
				return;
			}

			categoryIds.Remove(request.CategoryId);
			this.CategoryIds = categoryIds;
		}

		/// <summary>
		/// Same add pattern as categories, applied to RegionIds.
		/// </summary>
		public void Apply(DistributorProductAddRegionIdRequest request)
		{
			RequiredStringValidator.Validate(request.RegionId, "RegionId");

			var regionIds = this.RegionIds == null ? new List<string>() : new List<string>(this.RegionIds);

			if(regionIds.Contains(request.RegionId))
			{
				return;
			}

			regionIds.Add(request.RegionId);
			this.RegionIds = regionIds;
		}

		/// <summary>
		/// Same remove pattern as categories, applied to RegionIds.
		/// </summary>
		public void Apply(DistributorProductRemoveRegionIdRequest request)
		{
			RequiredStringValidator.Validate(request.RegionId, "RegionId");

			var regionIds = this.RegionIds == null ? new List<string>() : new List<string>(this.RegionIds);

			if(!regionIds.Contains(request.RegionId))
			{
				return;
			}

			regionIds.Remove(request.RegionId);
			this.RegionIds = regionIds;
		}

		public void Apply(DistributorProductRemoveImageRequest request)
		{
			this.Image = null;
		}

		public void Apply(DistributorProductChangeImageRequest request)
		{
			// Builds a new image value object from the request and replaces any previous image.
			this.Image = new MasterAndHtmlImageValueObject(request.Image);
		}

		/// <summary>
		/// Replaces only the purchase options, with the same null/empty clearing and Id uniqueness
		/// checks as the full change.
		/// </summary>
		public void Apply(DistributorProductChangePurchaseOptionsRequest request)
		{
			this.PurchaseOptions = request.PurchaseOptions?.Select(o => new DistributorProductPurchaseOptionValueObject(o));
		}
	}
}
