using Bratalor.Insights.Cloud.Domain.ClientNote.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands;
using Bratalor.Insights.Cloud.Domain.ClientNote.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Infrastructure
{
    /// <summary>
    /// Loads and saves ClientNote aggregates.
    /// </summary>
    public interface IClientNoteRepository : IAggregateRepository<ClientNoteIdentifier, ClientNoteAggregate, ClientNoteModel>
    {
    }
}
