/*
 * Holds one system's state and enforces its rules as requests are applied. The public constructor
 * builds a new system from a create request, unarchived and unpublished, and the Apply overloads
 * change it later: core fields with the archived flag, the published flag, or the image. Id, Name
 * and CategoryId go through private setters that call RequiredStringValidator, so the constructor
 * and Apply are checked the same way. Archived and Published guard each other, so neither can be
 * switched on while the other is on.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.System.Commands;
using Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;

namespace Bratalor.Lucid.Cloud.Domain.System.Aggregate
{
    public class SystemAggregate : IAggregate
    {
        private string id;
        private string name;
        private string description;
        private string categoryId;
        private IEnumerable<string> biomarkerIds;

        /// <summary>
        /// Private, so code outside the class gets a SystemAggregate only through the validating
        /// public constructor.
        /// </summary>
        private SystemAggregate()
        {
        }

        [Identifier("Systems")]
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

        public string CategoryId
        {
            get => categoryId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(CategoryId));
                categoryId = value;
            }
        }

        public string Description
        {
            get => description;
            // An empty string is stored as null, so an empty description and a missing one read
            // back the same.
            set => description = string.IsNullOrEmpty(value) ? null : value;
        }

        public ImageReferenceValueObject Image { get; private set; }

        public IEnumerable<string> BiomarkerIds
        {
            get => biomarkerIds;
            // Stores the result of UniqueIdsValidator.CleanAndValidate rather than the value
            // passed in.
            set => biomarkerIds = UniqueIdsValidator.CleanAndValidate(value, nameof(BiomarkerIds));
        }

        public bool Archived { get; private set; }

        public bool Published { get; private set; }

        public SystemAggregate(SystemIdentifier identifier, SystemCreateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            Description = request.Description;
            BiomarkerIds = request.BiomarkerIds;
            CategoryId = request.CategoryId;
            Archived = false;
            Published = false;
        }

        public void Apply(SystemChangeRequest request)
        {
            // Checked before any field is assigned, so a request rejected here leaves the
            // aggregate unchanged. Published is never touched here, and after creation only this
            // method can set Archived.
            if (Published && request.Archived) throw new InvalidOperationException("Cannot set Archived to true if Published is true.");
            Name = request.Name;
            Description = request.Description;
            BiomarkerIds = request.BiomarkerIds;
            CategoryId = request.CategoryId;
            Archived = request.Archived;
        }

        public void Apply(SystemChangePublishedRequest request)
        {
            // Mirrors the check in the change request: a system can always be unpublished, but an
            // archived one cannot be published.
            if (Archived && request.Published) throw new InvalidOperationException("Cannot set Published to true if Archived is true.");
            Published = request.Published;
        }

        public void Apply(SystemRemoveImageRequest request) => Image = null;

        public void Apply(SystemChangeImageRequest request) => Image = new ImageReferenceValueObject(request.Image);
    }
}
