/*
 * Holds the state of one description section option: a required id and name, a display order and
 * an archived flag. The public constructor builds a new, unarchived option from an identifier and
 * a create request. After that, state changes only through the two Apply overloads: one sets the
 * name and archived flag, the other sets the order. Id and Name pass through
 * RequiredStringValidator in their setters, so each assignment is checked, including those made in
 * the constructor and in Apply.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Aggregate
{
    using Models = ZettaVision.CloudCore.Domain.Models;

    public class VirtualItemDescriptionSectionOptionAggregate : IAggregate
    {
        private string id;
        private string name;

        private VirtualItemDescriptionSectionOptionAggregate()
        {
        }

        [Identifier("VirtualItemDescriptionSectionOptions")]
        public string Id
        {
            get => this.id;
            private set
            {
                RequiredStringValidator.Validate(value, "Id");
                this.id = value;
            }
        }

        public Models.AggregateInfoModel AggregateInfo { get; private set; }

        /// <summary>
        /// The VirtualItemDescriptionSectionOption´s name.
        /// </summary>
        public string Name
        {
            get => this.name;
            private set
            {
                RequiredStringValidator.Validate(value, "Name");
                this.name = value;
            }
        }

        /// <summary>
        /// Gets the Order.
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this type is inactive or not.
        /// </summary>
        public bool Archived { get; set; }

        /// <summary>
        /// Id is read from the identifier, so the caller must set it before construction.
        /// </summary>
        public VirtualItemDescriptionSectionOptionAggregate(Commands.VirtualItemDescriptionSectionOptionIdentifier identifier, VirtualItemDescriptionSectionOptionCreateForAggregateRequest request)
        {
            this.Id = identifier.Id;
            this.Name = request.Name;
            this.Order = request.Order;
            this.Archived = false;
        }

        /// <summary>
        /// Order is left untouched here; reordering goes through the other overload.
        /// </summary>
        public void Apply(VirtualItemDescriptionSectionOptionChangeRequest request)
        {
            this.Name = request.Name;
            this.Archived = request.Archived;
        }

        public void Apply(VirtualItemDescriptionSectionOptionChangeOrderForAggregateRequest request)
        {
            this.Order = request.Order;
        }
    }
}
