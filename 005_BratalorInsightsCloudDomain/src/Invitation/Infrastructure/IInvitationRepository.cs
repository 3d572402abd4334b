using Bratalor.Insights.Cloud.Domain.Invitation.Aggregate;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Infrastructure
{
    /// <summary>
    /// Loads and saves Invitation aggregates.
    /// </summary>
    public interface IInvitationRepository : IAggregateRepository<InvitationIdentifier, InvitationAggregate, InvitationModel>
    {
    }
}
