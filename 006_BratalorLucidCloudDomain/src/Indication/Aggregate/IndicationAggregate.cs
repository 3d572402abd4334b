/*
 * Holds one indication's state and enforces its rules when it is created or changed. Id and Name
 * must pass the required-string check, and an empty description is kept as null. The two Apply
 * methods guard the Archived and Published flags against each other. Each Apply checks its flag
 * rule before assigning anything, so a request refused by that rule leaves the indication as it
 * was.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Aggregate
{
    /// <summary>
    /// An indication. Archived and Published are never both true, because each change checks the
    /// other flag first.
    /// </summary>
    public class IndicationAggregate : IAggregate
    {
        private string id;
        private string name;
        private string description;

        /// <summary>
        /// Private, so code outside the class can create an indication only through the public
        /// constructor with a create request.
        /// </summary>
        private IndicationAggregate()
        {
        }

        public IndicationAggregate(IndicationIdentifier identifier, IndicationCreateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            Description = request.Description;
            Archived = false;
            Published = false;
        }

        [Identifier("Indications")]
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
            // Both null and an empty string are stored as null, so readers see one form for a
            // missing description.
            private set => description = string.IsNullOrEmpty(value) ? null : value;
        }

        public bool Archived { get; private set; }

        public bool Published { get; private set; }

        public void Apply(IndicationChangeRequest request)
        {
            // A published indication must be unpublished before it can be archived.
            if (Published && request.Archived) throw new InvalidOperationException("Cannot set Archived to true if Published is true.");
            // Name is set first, so an empty name throws before Description or Archived change.
            Name = request.Name;
            Description = request.Description;
            Archived = request.Archived;
        }

        public void Apply(IndicationChangePublishedRequest request)
        {
            if (Archived && request.Published) throw new InvalidOperationException("Cannot set Published to true if Archived is true.");
            // Unpublishing is always allowed; the only refusal is publishing an archived
            // indication.
            Published = request.Published;
        }
    }
}
