/*
 * Holds the state of one dosage type: its id, its name and an archived flag. Its private setters
 * run RequiredStringValidator on Id and Name, so neither can be set empty. The public constructor
 * builds a new, unarchived instance from an identifier that already holds an id and from a create
 * request. Apply overwrites both the name and the archived state from a change request.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Aggregate
{
    public class DosageTypeAggregate : IAggregate
    {
        private string name;
        private string id;

        /// <summary>
        /// Only Archived gets a value here; Id and Name stay unset and skip their validators.
        /// </summary>
        private DosageTypeAggregate()
        {
            Archived = false;
        }

        [Identifier("DosageTypes")]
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

        public bool Archived { get; private set; }

        public DosageTypeAggregate(DosageTypeIdentifier identifier, DosageTypeCreateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            Archived = false;
        }

        /// <summary>
        /// Name goes through its validating setter, so an empty name throws before Archived is
        /// changed.
        /// </summary>
        public void Apply(DosageTypeChangeRequest request)
        {
            Name = request.Name;
            Archived = request.Archived;
        }
    }
}
