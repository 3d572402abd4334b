/*
 * Wraps a vector request and the target vector identifier together with the acting user's id, and
 * passes all three to the shared aggregate command base.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Commands
{
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;

    public class VectorCommand<T> : AggregateCommand<VectorIdentifier, T>
        where T : IVectorRequest
    {
        public VectorCommand(VectorIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
