/*
 * Extends IOrchestrationRepository with CreateAsync, which returns the created T2. Its input is an
 * untyped object that defaults to null, so callers may omit it.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure
{
    public interface IOrchestrationSequentialRepository<T, T2> :
        IOrchestrationRepository<T, T2>
        where T : AggregateIdentifier
        where T2 : OrchestrationModel
    {
        Task<T2> CreateAsync(object input = null, CancellationToken cancellationToken = default);
    }
}
