using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands
{
    /// <summary>
    /// Binds a Pro import request to the import it addresses and the acting user.
    /// </summary>
    public class SubscriptionProImportCommand<T> : AggregateCommand<SubscriptionProImportIdentifier, T> where T : ISubscriptionProImportRequest
    {
        public SubscriptionProImportCommand(SubscriptionProImportIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
