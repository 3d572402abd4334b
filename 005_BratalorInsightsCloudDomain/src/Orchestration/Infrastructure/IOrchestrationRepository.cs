/*
 * Declares a generic repository whose T must derive from AggregateIdentifier and whose T2 must
 * derive from OrchestrationModel. Rewind and terminate each take an identifier and a reason
 * string, and each returns the resulting T2 asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure
{
    public interface IOrchestrationRepository<T, T2> 
        where T : AggregateIdentifier
        where T2 : OrchestrationModel
    {
        Task<T2> RewindAsync(T aggregateIdentifier, string reason, 
            CancellationToken cancellationToken = default);

        Task<T2> TerminateAsync(T aggregateIdentifier, string reason,
            CancellationToken cancellationToken = default);
        
    }
}
