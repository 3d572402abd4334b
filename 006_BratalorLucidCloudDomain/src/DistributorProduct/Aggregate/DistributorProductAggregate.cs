/*
 * Holds one distributor product's state and enforces its field rules inside private setters, so
 * the constructor and each Apply overload go through the same checks. The handler builds it with
 * the constructor on create. On every later command it loads the product, calls one Apply overload
 * and saves it back. Apply(DistributorProductChangeRequest) replaces the general fields, while
 * categories, regions, the published flag and the image each change through their own request.
 * Within this class, Id and DistributorId are assigned only in the constructor.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Aggregate
{
    /// <summary>
    /// A product of one distributor. Archived and Published are never both true, because each
    /// change checks the other flag first.
    /// </summary>
    public class DistributorProductAggregate : IAggregate
    {
        /// <summary>
        /// Backing fields for properties whose setters validate, so new code should assign through
        /// the properties rather than these fields to keep the checks.
        /// </summary>
        private string distributorId;
        private string id;
        private string name;
        private string description;
        private string signature;
        private IEnumerable<DistributorProductDescriptionSectionModel> descriptionSections;
        private IEnumerable<string> systemIds;
        private IEnumerable<string> indicationIds;
        private IEnumerable<string> emotionalIndicationIds;
        private IEnumerable<string> categoryIds;
        private IEnumerable<string> regionIds;

        private DistributorProductAggregate()
        {
        }

        /// <summary>
        /// DistributorId and Id are read from the identifier, so the caller must fill Id before
        /// constructing; each assignment below runs that property's setter check in this order.
        /// </summary>
        public DistributorProductAggregate(DistributorProductIdentifier identifier, DistributorProductCreateRequest request)
        {
            DistributorId = identifier.DistributorId;
            Id = identifier.Id;
            Name = request.Name;
            Description = request.Description;
            DescriptionSections = request.DescriptionSections;
            Signature = request.Signature;
            SystemIds = request.SystemIds;
            IndicationIds = request.IndicationIds;
            EmotionalIndicationIds = request.EmotionalIndicationIds;
            CategoryIds = request.CategoryIds;
            RegionIds = request.RegionIds;
            Archived = false;
            Published = false;
        }

        [Identifier("Distributors")]
        public string DistributorId
        {
            get => distributorId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(DistributorId));
                distributorId = value;
            }
        }

        [Identifier("DistributorProducts")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string Name
        {
            get => name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }

        public string Description
        {
            get => description;
            // An empty string is stored as null, so "" and null read back the same.
            private set => description = string.IsNullOrEmpty(value) ? null : value;
        }

        public IEnumerable<DistributorProductDescriptionSectionModel> DescriptionSections
        {
            get => descriptionSections;
            private set
            {
                // An empty list is stored as null; each section names its option once and has text.
                if (value == null || !value.Any())
                {
                    descriptionSections = null;
                    return;
                }

                foreach (var section in value)
                {
                    RequiredStringValidator.Validate(section?.Id, "DescriptionSections.Id");
                    RequiredStringValidator.Validate(section.Text, "DescriptionSections.Text");
                }

                // Only the ids are passed to UniqueIdsValidator here, after every section has
                // passed the per-section checks; the stored list is built from value itself.
                UniqueIdsValidator.CleanAndValidate(value.Select(s => s.Id).ToList(), "DescriptionSections Ids");
                // Each section is copied into a new model and the list is materialized, so later
                // changes to the caller's sections or enumerable do not reach the aggregate.
                descriptionSections = value.Select(s => new DistributorProductDescriptionSectionModel { Id = s.Id, Text = s.Text }).ToList();
            }
        }

        public string Signature
        {
            get => signature;
            private set
            {
                SignatureValidator.Validate(value, nameof(Signature));
                signature = value;
            }
        }

        public IEnumerable<string> SystemIds
        {
            get => systemIds;
            // Each id list stores whatever UniqueIdsValidator.CleanAndValidate returns for it, not
            // the caller's enumerable.
            private set => systemIds = UniqueIdsValidator.CleanAndValidate(value, nameof(SystemIds));
        }

        public IEnumerable<string> IndicationIds
        {
            get => indicationIds;
            private set => indicationIds = UniqueIdsValidator.CleanAndValidate(value, nameof(IndicationIds));
        }

        public IEnumerable<string> EmotionalIndicationIds
        {
            get => emotionalIndicationIds;
            private set => emotionalIndicationIds = UniqueIdsValidator.CleanAndValidate(value, nameof(EmotionalIndicationIds));
        }

        public IEnumerable<string> CategoryIds
        {
            get => categoryIds;
            private set => categoryIds = UniqueIdsValidator.CleanAndValidate(value, nameof(CategoryIds));
        }

        public IEnumerable<string> RegionIds
        {
            get => regionIds;
            private set => regionIds = UniqueIdsValidator.CleanAndValidate(value, nameof(RegionIds));
        }

        /// <summary>
        /// Set only by the change-image Apply and cleared by the remove-image Apply; the
        /// constructor leaves it null.
        /// </summary>
        public ImageReferenceValueObject Image { get; private set; }

        public bool Archived { get; private set; }

        public bool Published { get; private set; }

        /// <summary>
        /// Categories and regions are not part of a change; they have their own requests.
        /// </summary>
        public void Apply(DistributorProductChangeRequest request)
        {
            // This check runs before any field is assigned, so a rejected archive leaves the
            // product as it was; the setters then run in order, so a throw from a later one leaves
            // the fields before it already replaced on this instance.
            if (Published && request.Archived) throw new InvalidOperationException("Cannot set Archived to true if Published is true.");
            Name = request.Name;
            Description = request.Description;
            DescriptionSections = request.DescriptionSections;
            Signature = request.Signature;
            SystemIds = request.SystemIds;
            IndicationIds = request.IndicationIds;
            EmotionalIndicationIds = request.EmotionalIndicationIds;
            // Published, Image, CategoryIds and RegionIds are not touched by this overload.
            Archived = request.Archived;
        }

        public void Apply(DistributorProductChangeCategoryIdsRequest request) => CategoryIds = request.CategoryIds;

        public void Apply(DistributorProductChangeRegionIdsRequest request) => RegionIds = request.RegionIds;

        public void Apply(DistributorProductChangePublishedRequest request)
        {
            // Unpublishing is always allowed; publishing an archived product throws before
            // Published changes.
            if (Archived && request.Published) throw new InvalidOperationException("Cannot set Published to true if Archived is true.");
            Published = request.Published;
        }

        public void Apply(DistributorProductRemoveImageRequest request) => Image = null;

        /// <summary>
        /// The incoming model is wrapped in a new value object rather than stored as given.
        /// </summary>
        public void Apply(DistributorProductChangeImageRequest request) => Image = new ImageReferenceValueObject(request.Image);
    }
}
