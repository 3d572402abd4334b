using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands
{
    /// <summary>
    /// Define a wrapper for commands for the distributor migration
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MigrationCommand<T> : AggregateCommand<MigrationIdentifier, T> where T : IMigrationRequest
    {
        /// <summary>
        /// Creates a new MigrationCommand instance
        /// </summary>
        /// <param name="identifier">The distributor migration identifier</param>
        /// <param name="request">The aggregate request</param>
        /// <param name="userId">The user id of the originator of the change</param>
        public MigrationCommand(MigrationIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
