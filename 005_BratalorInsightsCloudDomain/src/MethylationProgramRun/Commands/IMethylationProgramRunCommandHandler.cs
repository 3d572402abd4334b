/*
 * Declares the command handler for methylation program runs as HandleAsync overloads, one per
 * request type wrapped in the generic MethylationProgramRunCommand. The compiler picks the
 * overload from the command's type argument, so adding a request type means adding an overload
 * here. Most overloads return the updated MethylationProgramRunModel. The results-run overload
 * returns only a Task.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands
{
    public interface IMethylationProgramRunCommandHandler
    {
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunCreateRequest> command, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeSparkScanIdRequest> command, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeNoteRequest> command, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeAutoSelectProductsRequest> command, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeDosageOverridesRequest> command, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunGenerateResultsRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike its siblings, this overload yields no model, so callers get no run state back
        /// from it. It takes the same command shape that IMethylationProgramRunCommandEnqueuer
        /// accepts.
        /// </summary>
        Task HandleAsync(MethylationProgramRunCommand<MethylationProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeShoppingListCombinedRequest> command, CancellationToken cancellationToken = default);
    }
}
