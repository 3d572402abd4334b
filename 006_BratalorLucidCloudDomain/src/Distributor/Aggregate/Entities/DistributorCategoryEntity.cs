/*
 * A category owned by DistributorAggregate. The aggregate assigns its id and passes the create
 * request here, then applies later change requests to it in place through Apply. Id and Name are
 * validated on every assignment, and a new category always starts unarchived.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Aggregate.Entities
{
    public class DistributorCategoryEntity
    {
        private DistributorCategoryEntity()
        {
        }

        public DistributorCategoryEntity(string categoryId, DistributorCreateCategoryRequest request)
        {
            this.Id = categoryId;
            this.Name = request.Name;
            this.Archived = false;
            // A null restrictions model leaves ClientRestrictions null; otherwise the model is
            // wrapped in a value object.
            this.ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions); 
        }

        #region Properties

        private string id;
        public string Id
        {
            get => this.id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        private string name;
        public string Name
        {
            get => this.name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));
                this.name = value;
            }
        }

        public bool Archived { get; private set; }

        public ClientRestrictionsValueObject ClientRestrictions { get; private set; }

        #endregion Properties

        /// <summary>
        /// Replaces Name, Archived and ClientRestrictions together. Whether the new Name is unique
        /// is checked by the aggregate's Categories setter when it re-sorts the list afterwards.
        /// </summary>
        public void Apply(DistributorCategoryChangeRequest request)
        {
            this.Name = request.Name;
            this.Archived = request.Archived;
            this.ClientRestrictions = new ClientRestrictionsValueObject(request.ClientRestrictions);
        }
    }
}
