/*
 * Vector write contract with a single command, changing vector items, that returns a bare Task
 * with no model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Vector.Commands
{
    public interface IVectorCommandHandler
    {
        Task HandleAsync(VectorCommand<VectorChangeVectorItemsRequest> command, CancellationToken cancellationToken = default);
    }
}
