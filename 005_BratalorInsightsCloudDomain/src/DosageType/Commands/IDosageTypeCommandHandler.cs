using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Commands
{
    /// <summary>
    /// DosageType command handler.
    /// </summary>
    public interface IDosageTypeCommandHandler
    {
        /// <summary>
        /// DosageType create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<DosageTypeModel> HandleAsync(DosageTypeCommand<DosageTypeCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// DosageType change command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<DosageTypeModel> HandleAsync(DosageTypeCommand<DosageTypeChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
