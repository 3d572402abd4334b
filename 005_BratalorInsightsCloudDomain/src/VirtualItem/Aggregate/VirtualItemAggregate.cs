/*
 * Holds the state of one virtual item and enforces its rules. Two constructors build it, one from
 * a create request and one from an import request, and the Apply overloads change it from later
 * requests. Each guarded field is written through a property setter that validates or normalizes
 * the value, so the constructors and Apply methods get their checks just by assigning. Empty
 * collections and empty strings for tags, collection ids, description and reference links are
 * stored as null. The CollectionIds setter does not update IsCollectionItem, so each path that
 * changes CollectionIds recomputes it afterwards with CalculateIsCollectionItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Aggregate
{
    public class VirtualItemAggregate : IAggregate
    {
        private string signature;
        private string name;
        private string id;
        private IEnumerable<string> tags;
        private IEnumerable<string> collectionIds;
        private string referenceLink1;
        private string referenceLink2;
        private string longDescription;
        private string shortDescription;
        private IEnumerable<DescriptionSectionEntity> descriptionSections;
        private string description;

        /// <summary>
        /// Sets only the two flags to false. Every other field keeps its default, and no setter
        /// validation runs.
        /// </summary>
        private VirtualItemAggregate()
        {
            this.TranslationDescriptionRequired = false;
            this.CollectionItemsHaveCustomOrder = false;
        }

        /// <summary>
        /// RequiredStringValidator runs before the value is stored. The setter is private, so only
        /// the constructors assign it.
        /// </summary>
        [Identifier("VirtualItems")]
        public string Id
        {
            get
            {
                return this.id;
            }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        public bool Archived { get; private set; }

        public string Name
        {
            get
            {
                return this.name;
            }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));
                this.name = value;
            }
        }

        /// <summary>
        /// Null is allowed. A non-null value over 12000 characters throws ArgumentException. This
        /// limit is separate from the combined Description plus sections limit.
        /// </summary>
        public string LongDescription
        {
            get
            {
                return this.longDescription;
            }
            set
            {
                if (value != null && value.Length > 12000)
                {
                    throw new ArgumentException("Long Description cannot be longer than 12000 characters.");
                }

                this.longDescription = value;
            }
        }

        /// <summary>
        /// Null is allowed. A non-null value over 2000 characters throws ArgumentException.
        /// </summary>
        public string ShortDescription
        {
            get
            {
                return this.shortDescription;
            }
            set
            {
                if (value != null && value.Length > 2000)
                {
                    throw new ArgumentException("Short Description cannot be longer than 2000 characters.");
                }

                this.shortDescription = value;
            }
        }

        /// <summary>
        /// An empty string is stored as null, so readers see either null or non-empty text.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        /// <summary>
        /// Null is allowed, but repeated section Ids are rejected. For example, Ids a, b, a give 2
        /// distinct Ids against 3 items and throw. Callers pass a deferred Select, so the sequence
        /// is enumerated here and is projected into new entities again on each later enumeration.
        /// </summary>
        public IEnumerable<DescriptionSectionEntity> DescriptionSections
        {
            get
            {
                return this.descriptionSections;
            }
            set
            {
                if (value is not null)
                {
                    int idsCount = value.Select(s => s.Id).Distinct().Count();
                    if (idsCount != value.Count())
                    {
                        throw new InvalidOperationException("DescriptionSection Ids must be unique");
                    }
                }

                this.descriptionSections = value;
            }
        }

        /// <summary>
        /// SignatureValidator checks the value. The create constructor generates a signature, and
        /// import takes the request's value or generates one when it is null.
        /// </summary>
        public string Signature
        {
            get
            {
                return this.signature;
            }
            private set
            {
                SignatureValidator.Validate(value, nameof(this.Signature));
                this.signature = value;
            }
        }

        public bool Linked { get; private set; }

        public ClientRestrictionsValueObject ClientRestrictions { get; private set; }

        /// <summary>
        /// An empty sequence becomes null before the checks run. A non-null value must have no null
        /// or empty entries, no duplicates and no entry equal to this item's Id. For example, with
        /// Id x, the list [y, x] throws as self-referencing. Because of that last check, Id must be
        /// assigned before this setter runs.
        /// </summary>
        public IEnumerable<string> CollectionIds
        {
            get
            {
                return this.collectionIds;
            }
            set
            {
                if (value != null && !value.Any())
                {
                    value = null;
                }

                if (value != null)
                {
                    if (value.Any(string.IsNullOrEmpty))
                    {
                        throw new InvalidOperationException("CollectionId entries cannot be empty");
                    }

                    if (value.Distinct().Count() != value.Count())
                    {
                        throw new InvalidOperationException("CollectionIds must be unique");
                    }

                    if (value.Any(c => c == this.Id))
                    {
                        throw new InvalidOperationException("CollectionIds cannot contain the id of the virtual item.  Cannot be self referencing.");
                    }
                }

                this.collectionIds = value;
            }
        }

        /// <summary>
        /// An empty sequence becomes null. Otherwise every tag passes ValidateTag first, and then
        /// the whole set must be free of duplicates.
        /// </summary>
        public IEnumerable<string> Tags
        {
            get
            {
                return this.tags;
            }
            set
            {
                if (value != null && !value.Any())
                {
                    value = null;
                }

                if (value != null)
                {
                    foreach (string tag in value)
                    {
                        this.ValidateTag(tag);
                    }

                    if (value.Distinct().Count() != value.Count())
                    {
                        throw new InvalidOperationException("Tags must be unique");
                    }
                }

                this.tags = value;
            }
        }

        public bool IsCollection { get; set; }

        public bool IsCollectionItem { get; set; }

        public bool IsVectored { get; set; }

        public string LegacyId { get; private set; }

        /// <summary>
        /// Empty input is stored as null. Anything else is stored in the form returned by
        /// UrlValidator.NormalizeAndValidate.
        /// </summary>
        public string ReferenceLink1
        {
            get
            {
                return this.referenceLink1;
            }
            private set
            {
                this.referenceLink1 = string.IsNullOrEmpty(value) ? null : UrlValidator.NormalizeAndValidate(value, nameof(this.ReferenceLink1));
            }
        }

        /// <summary>
        /// Empty input is stored as null, otherwise the normalized form from UrlValidator.
        /// </summary>
        public string ReferenceLink2
        {
            get
            {
                return this.referenceLink2;
            }
            private set
            {
                this.referenceLink2 = string.IsNullOrEmpty(value) ? null : UrlValidator.NormalizeAndValidate(value, nameof(this.ReferenceLink2));
            }
        }

        public MasterAndHtmlImageValueObject Image { get; private set; }

        public bool TranslationRequired { get; private set; }

        public bool TranslationDescriptionRequired { get; private set; }

        public bool CollectionItemsHaveCustomOrder { get; private set; }

        /// <summary>
        /// Checks run in this order: required string, then the pattern, then at most 100
        /// characters. The pattern's character class only admits lowercase ASCII letters and
        /// digits, so a tag such as Red fails it.
        /// </summary>
        private void ValidateTag(string value)
        {
            RequiredStringValidator.Validate(value, "Tag");
            var regex = new Regex("^[a-z0-9]*$");
            if (!regex.IsMatch(value))
            {
                throw new InvalidOperationException("Tags cannot contain characters other than letters and numbers");
            }

            if (value.Length > 100)
            {
                throw new InvalidOperationException("Tags cannot be longer than 100 characters");
            }
        }

        /// <summary>
        /// Id is assigned first so the CollectionIds self-reference check has an Id to compare
        /// against. A single request CollectionId becomes a one-element list. Both cross-field
        /// checks run only after all of their inputs have been assigned.
        /// </summary>
        public VirtualItemAggregate(VirtualItemIdentifier identifier, VirtualItemCreateRequest request)
        {
            this.Id = identifier.Id;
            this.Archived = false;
            this.Name = request.Name;
            this.LongDescription = request.LongDescription;
            this.ShortDescription = request.ShortDescription;
            this.Description = request.Description;
            this.DescriptionSections = request.DescriptionSections?.Select(s => new DescriptionSectionEntity(s));
            this.Signature = SignatureGenerator.Generate();
            this.Linked = true;
            this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
            this.Tags = request.Tags;
            this.CollectionIds = request.CollectionId is null ? null : new[] { request.CollectionId };
            this.ReferenceLink1 = request.ReferenceLink1;
            this.ReferenceLink2 = request.ReferenceLink2;
            this.IsCollection = false;
            this.IsVectored = false;
            this.IsCollectionItem = this.CalculateIsCollectionItem();
            this.TranslationRequired = request.TranslationRequired;
            this.TranslationDescriptionRequired = request.TranslationDescriptionRequired;
            this.ValidateTranslationRequired();
            this.CollectionItemsHaveCustomOrder = false;
            this.ValidateDescriptionAndDescriptionSectionsLength();
        }

        /// <summary>
        /// Description translation can only be required when translation itself is required, so
        /// true combined with false throws.
        /// </summary>
        private void ValidateTranslationRequired()
        {
            if (this.TranslationDescriptionRequired && !this.TranslationRequired)
            {
                throw new InvalidOperationException("TranslationDescriptionRequired cannot be true if TranslationRequired is false");
            }
        }

        /// <summary>
        /// Keeps the request's Linked value and its Signature when present, and clears the long and
        /// short descriptions, tags and reference links. The translation flags are not taken from
        /// the request, so they stay at their default of false.
        /// </summary>
        public VirtualItemAggregate(VirtualItemIdentifier identifier, VirtualItemImportForAggregateRequest request)
        {
            this.Id = identifier.Id;
            this.LegacyId = request.LegacyId;
            this.Archived = false;
            this.Name = request.Name;
            this.Description = request.Description;
            this.LongDescription = null;
            this.ShortDescription = null;
            this.Signature = request.Signature ?? SignatureGenerator.Generate();
            this.Linked = request.Linked;
            this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
            this.Tags = null;
            this.CollectionIds = request.CollectionId is null ? null : new[] { request.CollectionId };
            this.ReferenceLink1 = null;
            this.ReferenceLink2 = null;
            this.IsCollection = false;
            this.IsVectored = false;
            this.IsCollectionItem = this.CalculateIsCollectionItem();
            this.Image = request.Image is null ? null : new MasterAndHtmlImageValueObject(request.Image);
            this.ValidateDescriptionAndDescriptionSectionsLength();
        }

        /// <summary>
        /// Adds the Description length to each section's Text length, with nulls counting as zero.
        /// For example, 10000 + 1500 + 600 = 12100 exceeds 12000 and throws.
        /// </summary>
        private void ValidateDescriptionAndDescriptionSectionsLength()
        {
            if ((this.Description?.Length ?? 0) + (this.DescriptionSections?.Sum(s => s.Text?.Length ?? 0) ?? 0) > 12000)
            {
                throw new InvalidOperationException("Description and Description Sections together cannot be longer than 12000 characters.");
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty list. The setter already turns an empty list into
        /// null.
        /// </summary>
        private bool CalculateIsCollectionItem()
        {
            return this.CollectionIds != null && this.CollectionIds.Any();
        }

        /// <summary>
        /// Replaces all editable content, including setting a field to null when the request leaves
        /// it null. CollectionIds, Image, Signature, Linked, LegacyId and the collection flags are
        /// not touched. The cross-field checks run after the assignments, as in the create
        /// constructor.
        /// </summary>
        public void Apply(VirtualItemChangeRequest request)
        {
            this.Name = request.Name;
            this.LongDescription = request.LongDescription;
            this.ShortDescription = request.ShortDescription;
            this.Description = request.Description;
            this.DescriptionSections = request.DescriptionSections?.Select(s => new DescriptionSectionEntity(s));
            this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
            this.Tags = request.Tags;
            this.ReferenceLink1 = request.ReferenceLink1;
            this.ReferenceLink2 = request.ReferenceLink2;
            this.Archived = request.Archived;
            this.TranslationRequired = request.TranslationRequired;
            this.TranslationDescriptionRequired = request.TranslationDescriptionRequired;
            this.ValidateTranslationRequired();
            this.ValidateDescriptionAndDescriptionSectionsLength();
        }

        /// <summary>
        /// Replaces the whole list through the validating setter, then recomputes IsCollectionItem.
        /// </summary>
        public void Apply(VirtualItemChangeCollectionIdsRequest request)
        {
            this.CollectionIds = request.CollectionIds;
            this.IsCollectionItem = this.CalculateIsCollectionItem();
        }

        public void Apply(VirtualItemChangeIsCollectionRequest request)
        {
            this.IsCollection = request.IsCollection;
        }

        public void Apply(VirtualItemChangeIsVectoredRequest request)
        {
            this.IsVectored = request.IsVectored;
        }

        public void Apply(VirtualItemRemoveImageRequest request)
        {
            this.Image = null;
        }

        /// <summary>
        /// The request's image is wrapped in a new value object that replaces the current one.
        /// </summary>
        public void Apply(VirtualItemChangeImageRequest request)
        {
            this.Image = new MasterAndHtmlImageValueObject(request.Image);
        }

        /// <summary>
        /// Works on a copy of the current list. Removing an absent id leaves the contents as they
        /// were. Removing the last id, for example c1 from [c1], leaves an empty list that becomes
        /// null and turns IsCollectionItem false.
        /// </summary>
        public void Apply(VirtualItemRemoveCollectionIdRequest request)
        {
            var newCollectionIds = this.CollectionIds == null ? new List<string>() : new List<string>(this.CollectionIds);

            if (newCollectionIds.Contains(request.CollectionId))
            {
                newCollectionIds.Remove(request.CollectionId);
            }

            this.CollectionIds = !newCollectionIds.Any() ? null : newCollectionIds;

            this.IsCollectionItem = this.CalculateIsCollectionItem();
        }

        /// <summary>
        /// Adding an id that is already present changes nothing, so [c1] plus c1 stays [c1]. The
        /// new list still goes through the setter, so a null or empty id, or this item's own Id,
        /// throws there.
        /// </summary>
        public void Apply(VirtualItemAddCollectionIdRequest request)
        {
            var newCollectionIds = this.CollectionIds == null ? new List<string>() : new List<string>(this.CollectionIds);

            if (!newCollectionIds.Contains(request.CollectionId))
            {
                newCollectionIds.Add(request.CollectionId);
            }

            this.CollectionIds = !newCollectionIds.Any() ? null : newCollectionIds;
            this.IsCollectionItem = this.CalculateIsCollectionItem();
        }

        /// <summary>
        /// Copies the flag directly, with no other checks.
        /// </summary>
        public void Apply(VirtualItemChangeCollectionItemsHaveCustomOrderRequest request)
        {
            this.CollectionItemsHaveCustomOrder = request.CollectionItemsHaveCustomOrder;
        }
    }
}
