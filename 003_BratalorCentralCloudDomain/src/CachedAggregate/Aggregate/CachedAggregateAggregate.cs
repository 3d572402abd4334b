/*
 * Base for aggregates that hold one cached copy of a model. The public constructor takes Id from
 * the identifier and the model from an add request, and Apply replaces the whole model with the
 * one in a change request. Subclasses supply the storage for Id.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Aggregate
{
    public abstract class CachedAggregateAggregate<T> :
        IAggregate
        where T : class
    {
        public abstract string Id { get; set; }

        protected CachedAggregateAggregate() { }

        public T Model { get; private set; }

        public CachedAggregateAggregate(AggregateIdentifier identifier, CachedAggregateAddRequest<T> request)
        {
            this.Id = identifier.Id;
            this.Model = request.Model;
        }

        public void Apply(CachedAggregateChangeRequest<T> request)
        {
            this.Model = request.Model;
        }
    }
}
