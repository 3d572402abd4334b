/*
 * Keeps one service's state behind private setters that check each value, so the request
 * constructor and the full change request go through the same rules. Publishing and image requests
 * each set only their own field, and neither publishing nor archiving can be switched on while the
 * other flag is set. After creation, only the Apply methods change state.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.Service.Commands;
using Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Service.Aggregate
{
    /// <summary>
    /// A service offered after a scan. Archived and Published are never both true, because each
    /// change checks the other flag first.
    /// </summary>
    public class ServiceAggregate : IAggregate
    {
        private string id;
        private string name;
        private string description;
        private string signature;
        private string educationalUrl;
        private IEnumerable<string> indicationIds;
        private IEnumerable<string> emotionalIndicationIds;

        /// <summary>
        /// Private and empty, so outside code can only build a service from a create request.
        /// </summary>
        private ServiceAggregate()
        {
        }

        /// <summary>
        /// Every assignment goes through a validating setter, so an invalid request throws here;
        /// the image starts null until a change-image request sets it.
        /// </summary>
        public ServiceAggregate(ServiceIdentifier identifier, ServiceCreateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            Description = request.Description;
            Signature = request.Signature;
            IndicationIds = request.IndicationIds;
            EmotionalIndicationIds = request.EmotionalIndicationIds;
            EducationalUrl = request.EducationalUrl;
            Archived = false;
            Published = false;
        }

        [Identifier("Services")]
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
            // An empty description is stored as null, so "" and null read back the same.
            private set => description = string.IsNullOrEmpty(value) ? null : value;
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

        public ImageReferenceValueObject Image { get; private set; }

        public IEnumerable<string> IndicationIds
        {
            get => indicationIds;
            // Both id lists pass through the same cleaning step on every assignment, at creation
            // and on each change request.
            private set => indicationIds = UniqueIdsValidator.CleanAndValidate(value, nameof(IndicationIds));
        }

        public IEnumerable<string> EmotionalIndicationIds
        {
            get => emotionalIndicationIds;
            private set => emotionalIndicationIds = UniqueIdsValidator.CleanAndValidate(value, nameof(EmotionalIndicationIds));
        }

        public string EducationalUrl
        {
            get => educationalUrl;
            private set
            {
                // No url is allowed; a given one must be an absolute http or https url.
                if (string.IsNullOrEmpty(value))
                {
                    educationalUrl = null;
                    return;
                }

                UrlValidator.Validate(value, nameof(EducationalUrl));
                educationalUrl = value;
            }
        }

        public bool Archived { get; private set; }

        public bool Published { get; private set; }

        public void Apply(ServiceChangeRequest request)
        {
            // Checked before any field is assigned, so a refused archive leaves the service
            // unchanged; a separate published request must unpublish it first.
            if (Published && request.Archived) throw new InvalidOperationException("Cannot set Archived to true if Published is true.");
            Name = request.Name;
            Description = request.Description;
            Signature = request.Signature;
            IndicationIds = request.IndicationIds;
            EmotionalIndicationIds = request.EmotionalIndicationIds;
            EducationalUrl = request.EducationalUrl;
            Archived = request.Archived;
        }

        public void Apply(ServiceChangePublishedRequest request)
        {
            // Mirrors the archive guard: a change request must unarchive the service first, while
            // setting Published to false is always allowed.
            if (Archived && request.Published) throw new InvalidOperationException("Cannot set Published to true if Archived is true.");
            Published = request.Published;
        }

        /// <summary>
        /// Only the reference held by the aggregate is cleared.
        /// </summary>
        public void Apply(ServiceRemoveImageRequest request) => Image = null;

        /// <summary>
        /// Builds a fresh value object from the stored reference that the handler passes in.
        /// </summary>
        public void Apply(ServiceChangeImageRequest request) => Image = new ImageReferenceValueObject(request.Image);
    }
}
