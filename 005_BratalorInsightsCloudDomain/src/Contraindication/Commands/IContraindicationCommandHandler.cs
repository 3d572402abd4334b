/*
 * Write contract for contraindications with a single command that changes the contraindication
 * items. It returns a bare Task rather than an updated model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands
{
    public interface IContraindicationCommandHandler
    {
        Task HandleAsync(ContraindicationCommand<ContraindicationChangeContraindicationItemsRequest> command,
            CancellationToken cancellationToken = default);
    }
}
