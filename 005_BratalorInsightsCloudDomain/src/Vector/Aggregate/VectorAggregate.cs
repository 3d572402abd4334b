/*
 * Holds a vector, which is a link between two different item ids. Its id and both item ids are set
 * through private setters that run a required-string check, so an empty value throws. An aggregate
 * can only be built from an identifier and a create request. The constructor rejects a request
 * that links an item to itself before it assigns anything, then sets the id and the two items in
 * that order.
 */
using ZettaVision.CloudCore.Domain;
using System;
using Bratalor.Insights.Cloud.Domain.Vector.Commands;
using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Vector.Aggregate
{
    /// For Internal use only
    public class VectorAggregate : IAggregate
    {
        private string id;
        private string item1Id;
        private string item2Id;

        private VectorAggregate() // prevents uninitialised aggregates
        {
        }

        [Identifier("Vectors")]
        public string Id
        {
            get => this.id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        public string Item1Id
        {
            get => this.item1Id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Item1Id));
                this.item1Id = value;
            }
        }

        public string Item2Id
        {
            get => this.item2Id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Item2Id));
                this.item2Id = value;
            }
        }

        public VectorAggregate(VectorIdentifier identifier, VectorCreateRequest request)
        {
            // The self-link check uses ordinal string equality, so ids that differ only in case
            // count as different items.
            if (request.Item1Id == request.Item2Id)
            {
                throw new InvalidOperationException($"Cannot create a vector than vectors an item to itself {request.Item1Id}");
            }
            this.Id = identifier.Id;

            this.Item1Id = request.Item1Id;
            this.Item2Id = request.Item2Id;
        }
    }
}
