/*
 * Wraps a subscription insights import request with the identifier of the aggregate it targets and
 * an optional user id, and passes all three to the base aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;

public class SubscriptionInsightsImportCommand<T> : AggregateCommand<SubscriptionInsightsImportIdentifier, T>
    where T : ISubscriptionInsightsImportRequest
{
    public SubscriptionInsightsImportCommand(SubscriptionInsightsImportIdentifier identifier, T request,
        string userId = null) : base(identifier, request, userId)
    {
    }
}
