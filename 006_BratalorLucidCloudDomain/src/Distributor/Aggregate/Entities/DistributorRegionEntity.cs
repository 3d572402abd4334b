/*
 * A region owned by DistributorAggregate, which assigns its numeric string id and applies change
 * requests to it in place. Id and Name pass RequiredStringValidator on each assignment, and a new
 * region always starts unarchived.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Aggregate.Entities
{
    public class DistributorRegionEntity
    {
        private DistributorRegionEntity()
        {
        }

        public DistributorRegionEntity(string regionId, DistributorCreateRegionRequest request)
        {
            this.Id = regionId;
            this.Name = request.Name;           
            this.Archived = false;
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


        #endregion Properties

        /// <summary>
        /// Takes only Name and Archived. The aggregate handles the request's IsDefault flag, and it
        /// refuses to archive a default region before calling this method.
        /// </summary>
        public void Apply(DistributorRegionChangeRequest request)
        {
            this.Name = request.Name;        
            this.Archived = request.Archived;
        }
    }
}
