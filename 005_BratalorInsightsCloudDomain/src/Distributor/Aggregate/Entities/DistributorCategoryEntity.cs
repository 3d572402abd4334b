/*
 * Models a distributor category with an id, name, archived flag and optional client restrictions.
 * It is built from a create request and later overwritten in place by a change request. Id and
 * Name go through private setters that call RequiredStringValidator, so both the constructor and
 * Apply reject values that validator refuses. A new category always starts unarchived.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.Entities
{
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
    using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;
    public class DistributorCategoryEntity
    {
        private string name;
        private string id;

        private DistributorCategoryEntity()
        { 
        }

        public DistributorCategoryEntity(string categoryId, DistributorCreateCategoryRequest request)
        {
            this.Id = categoryId;
            this.Name = request.Name;
            this.Archived = false;
            // A create request without restrictions leaves ClientRestrictions null rather than
            // wrapping it.
            this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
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

        public ClientRestrictionsValueObject ClientRestrictions { get; private set; }

        public void Apply(DistributorCategoryChangeRequest request)
        {
            // Name is assigned first, so a rejected name throws before Archived or
            // ClientRestrictions change.
            this.Name = request.Name;
            this.Archived = request.Archived;
            this.ClientRestrictions = new ClientRestrictionsValueObject(request.ClientRestrictions);
        }
    }
}
