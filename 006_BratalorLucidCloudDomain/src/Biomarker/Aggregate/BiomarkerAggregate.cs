/*
 * Holds a biomarker's state and enforces its rules on every write: identity and name must be
 * non-empty, the signature must pass its validator, and an empty description is stored as null.
 * All properties have private setters, so the creating constructor and the two Apply overloads are
 * the only ways to change state, and each of them goes through the validating setters.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Aggregate
{
    /// <summary>
    /// A biomarker. Archived and Published are never both true, because each change checks the
    /// other flag first.
    /// </summary>
    public class BiomarkerAggregate : IAggregate
    {
        private string id;
        private string name;
        private string description;
        private string signature;

        private BiomarkerAggregate()
        {
        }

        /// <summary>
        /// Assigns through the properties so each setter's validation runs; a new biomarker starts
        /// neither archived nor published.
        /// </summary>
        public BiomarkerAggregate(BiomarkerIdentifier identifier, BiomarkerCreateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            Description = request.Description;
            Signature = request.Signature;
            Archived = false;
            Published = false;
        }

        [Identifier("Biomarkers")]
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
            // Null and empty both end up as null, so the two can't be told apart afterwards.
            private set => description = string.IsNullOrEmpty(value) ? null : value;
        }

        public string Signature
        {
            get => signature;
            private set
            {
                // A signature is 16 bytes in base64.
                SignatureValidator.Validate(value, nameof(Signature));
                signature = value;
            }
        }

        public bool Archived { get; private set; }

        public bool Published { get; private set; }

        public void Apply(BiomarkerChangeRequest request)
        {
            // A published biomarker must be unpublished before it can be archived.
            if (Published && request.Archived) throw new InvalidOperationException("Cannot set Archived to true if Published is true.");
            // Reached only once the archive check has passed; Archived is written last, after the
            // other three setters have validated.
            Name = request.Name;
            Description = request.Description;
            Signature = request.Signature;
            Archived = request.Archived;
        }

        public void Apply(BiomarkerChangePublishedRequest request)
        {
            // Unpublishing is always allowed; only publishing an archived biomarker is refused.
            if (Archived && request.Published) throw new InvalidOperationException("Cannot set Published to true if Archived is true.");
            Published = request.Published;
        }
    }
}
