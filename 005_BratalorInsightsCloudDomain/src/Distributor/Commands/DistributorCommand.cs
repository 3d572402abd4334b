using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands
{
    /// <summary>
    /// Basic class for <see cref="CreateDistributorCommand" /> and <see cref="DistributorUpdateCommand" />
    /// </summary>
    /// <typeparam name="T">Command request</typeparam>
    public class DistributorCommand<T> : AggregateCommand<DistributorIdentifier, T>
        where T : IDistributorRequest 
    {
        /// <summary>
        /// Passes the identifier, request and user id straight to the base aggregate command; the
        /// create and update commands share this constructor.
        /// </summary>
        public DistributorCommand(DistributorIdentifier identifier, T request, string userId) : base(identifier,
            request, userId)
        {
        }
    }
}
