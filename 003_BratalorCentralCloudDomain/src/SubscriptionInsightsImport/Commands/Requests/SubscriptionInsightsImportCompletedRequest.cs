/*
 * Empty request that the aggregate accepts to mark a running import completed, provided its
 * account id is set.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportCompletedRequest : IRegistrationRequest, IAggregateRequest
    {
    }
}
