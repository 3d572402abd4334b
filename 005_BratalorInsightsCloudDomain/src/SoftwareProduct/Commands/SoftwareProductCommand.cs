/*
 * Pairs a software product identifier with a typed request and the acting user id, so the command
 * handler can pick the HandleAsync overload that matches the request type.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands
{
    public class SoftwareProductCommand<T> : AggregateCommand<SoftwareProductIdentifier, T>
        where T : ISoftwareProductRequest
    {
        public SoftwareProductCommand(SoftwareProductIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
