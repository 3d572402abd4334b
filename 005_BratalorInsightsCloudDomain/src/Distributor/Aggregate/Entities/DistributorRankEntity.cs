/*
 * Models one distributor rank with an id, name, archived flag, a 1-based order and an optional
 * image. It is built from an add-rank request and then mutated by Apply overloads, each taking one
 * request type and touching only the fields that request covers. The image-change overload is
 * internal while the others are public. Id and Name are checked by RequiredStringValidator in
 * private setters.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.Entities
{
    using System;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
    using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;

    public class DistributorRankEntity
    {
        private string name;
        private string id;
        private int order;

        private DistributorRankEntity()
        { 
        }

        /// <summary>
        /// Unlike the category and region entities, the id is read from the request itself, and
        /// Image starts null.
        /// </summary>
        public DistributorRankEntity(DistributorAddRankForRankEntityRequest request)
        {
            this.Id = request.Id;
            this.Name = request.Name;
            this.Archived = false;
            this.Order = request.Order;
        }

        public void Apply(DistributorRankChangeRequest request)
        {
            // Fields change in this order, so a bad Order throws after Name and Archived were
            // already replaced.
            this.Name = request.Name;
            this.Archived = request.Archived;
            this.Order = request.Order;
        }

        public void Apply(DistributorRankChangeOrderRequest request)
        {
            this.Order = request.Order;
        }

        public void Apply(DistributorRankRemoveImageRequest request)
        {
            this.Image = null;
        }

        internal void Apply(DistributorRankChangeImageRequest request)
        {
            // A null request throws before Image is touched.
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            this.Image = new MasterAndHtmlImageValueObject(request.Image);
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

        public int Order
        {
            get => this.order;
            set
            {
                // Only the lower bound is enforced: 0 or -3 throw, while 1 or 500 pass; nothing
                // here checks that orders are unique.
                if (value < 1)
                {
                    throw new ArgumentException("Order must be 1 or greater");
                }

                this.order = value;
            }
        }

        public MasterAndHtmlImageValueObject Image { get; private set; }
    }
}
