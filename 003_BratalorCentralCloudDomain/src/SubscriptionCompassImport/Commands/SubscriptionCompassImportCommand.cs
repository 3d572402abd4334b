/*
 * A generic command that pairs a subscription Compass import identifier with one request, whose
 * type must implement the import's request interface.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands
{
    public class SubscriptionCompassImportCommand<T> : AggregateCommand<SubscriptionCompassImportIdentifier, T>
        where T : ISubscriptionCompassImportRequest
    {
        /// <summary>
        /// A null userId, the default when the caller gives none, is passed to the base unchanged.
        /// </summary>
        public SubscriptionCompassImportCommand(SubscriptionCompassImportIdentifier identifier, T request,
            string? userId = null) :
            base(identifier, request, userId)
        {
        }
    }
}
