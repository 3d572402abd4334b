/*
 * Write contract for monthly account metrics: add, change and remove, each an overload selected by
 * request type within an AccountMonthMetricCommand.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands
{
    public interface IAccountMonthMetricCommandHandler
    {
        Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricCommand<AccountMonthMetricAddRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Remove returns a bare Task with no model, unlike add and change.
        /// </summary>
        Task HandleAsync(AccountMonthMetricCommand<AccountMonthMetricRemoveRequest> command, CancellationToken cancellationToken = default);

        Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricCommand<AccountMonthMetricChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
