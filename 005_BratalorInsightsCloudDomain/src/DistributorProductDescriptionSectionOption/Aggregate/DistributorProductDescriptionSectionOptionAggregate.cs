/*
 * Holds one description-section option's name, position and archived flag, and validates Id and
 * Name on every assignment. The command handler computes the order at creation. One Apply overload
 * renames or archives the option and the other moves it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Aggregate
{
    public class DistributorProductDescriptionSectionOptionAggregate : IAggregate
    {
        private string id;
        private string name;

        private DistributorProductDescriptionSectionOptionAggregate()
        {
        }

        [Identifier("DistributorProductDescriptionSectionOptions")]
        public string Id 
        { 
            get
            {
                return id;
            } 
            private set
            {
                // A null or empty id is rejected here, so construction fails before any other
                // field is set.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public AggregateInfoModel AggregateInfo { get; private set; }

        public string Name
        { 
            get
            {
                return name;
            } 
            private set
            {
                // Name is set first in the change Apply and before Order in the constructor, so an
                // invalid name throws before Order or Archived change.
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }

        /// <summary>
        /// Order is taken as given, with no range check; the reorder handler renumbers options from
        /// 1 upward.
        /// </summary>
        public int Order { get; private set; }

        public bool Archived { get; set; }
        
        public DistributorProductDescriptionSectionOptionAggregate(DistributorProductDescriptionSectionOptionIdentifier identifier, DistributorProductDescriptionSectionOptionCreateForAggregateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            Order = request.Order;
            // A new option always starts unarchived.
            Archived = false;
        }

        public void Apply(DistributorProductDescriptionSectionOptionChangeRequest request)
        {
            Name = request.Name;
            Archived = request.Archived;
        }

        public void Apply(DistributorProductDescriptionSectionOptionChangeOrderForAggregateRequest request)
        {
            Order = request.Order;
        }
    }
}
