/*
 * Models a distributor region with an id, name, archived flag, a non-empty list of unique
 * country/province locations and, for imported regions, a legacy id. One constructor builds it
 * from a create request and the other from an import request. Apply overwrites name, locations and
 * archived flag from a change request. Every location list passes through the Locations setter,
 * which holds all the location validation.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.ValueObjects;
    using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;

    public class DistributorRegionEntity
    {
        private string name;
        private string id;
        private IEnumerable<DistributorRegionLocationValueObject> locations;

        private DistributorRegionEntity()
        { 
        }

        public DistributorRegionEntity(string regionId, DistributorCreateRegionRequest request)
        {
            this.Id = regionId;
            this.Name = request.Name;
            this.Archived = false;
            // A null Locations on the request becomes null here, which the setter rejects, so a
            // region cannot exist without locations.
            this.Locations = request.Locations?.Select(l => new DistributorRegionLocationValueObject(l)).ToList();
        }

        public DistributorRegionEntity(string regionId, DistributorImportRegionRequest request)
        {
            // LegacyId is checked before any field is set, so a missing one fails before anything
            // else is assigned.
            RequiredStringValidator.Validate(request.LegacyId, nameof(request.LegacyId));

            this.Id = regionId;
            this.Name = request.Name;
            this.Archived = false;
            this.Locations = request.Locations?.Select(l => new DistributorRegionLocationValueObject(l)).ToList();
            this.LegacyId = request.LegacyId;
        }

        public string Id
        {
            get => this.id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        public string Name
        {
            get => this.name;
            private set
            {
                RequiredStringValidator.Validate(value, "Name");
                this.name = value;
            }
        }

        public bool Archived { get; private set; }

        public IEnumerable<DistributorRegionLocationValueObject> Locations
        {
            get => this.locations;
            set
            {
                if (value == null || !value.Any())
                {
                    throw new ArgumentException("Locations must have at one entry");
                }

                // Uniqueness compares Country + "-" + Province strings. [CA/ON, CA/ON] yields 1
                // distinct key for 2 entries and throws. A null Province gives "CA-". Because of
                // the hyphen join, country "A-B" with province "C" collides with country "A" with
                // province "B-C".
                if (value.Select(l => l.Country + "-" + l.Province).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Locations must be unique");
                }

                this.locations = value;
            }
        }

        public string LegacyId { get; set; }

        public void Apply(DistributorRegionChangeRequest request)
        {
            this.Name = request.Name;
            // Locations is set before Archived, so an invalid list throws after Name has already
            // changed; LegacyId is never touched here.
            this.Locations = request.Locations?.Select(l => new DistributorRegionLocationValueObject(l)).ToList();
            this.Archived = request.Archived;
        }
    }
}
