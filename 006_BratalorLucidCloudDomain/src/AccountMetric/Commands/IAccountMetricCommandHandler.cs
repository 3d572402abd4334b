/*
 * Write contract for account metrics: add, mark dirty, update and change, each an overload keyed
 * by its request type inside an AccountMetricCommand.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands
{
    public interface IAccountMetricCommandHandler
    {
        Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricAddRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the other overloads, marking dirty returns no model, only a Task that completes
        /// when the work is done.
        /// </summary>
        Task HandleAsync(AccountMetricCommand<AccountMetricMarkDirtyRequest> command, CancellationToken cancellationToken = default);

        Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricUpdateRequest> command, CancellationToken cancellationToken = default);

        Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
