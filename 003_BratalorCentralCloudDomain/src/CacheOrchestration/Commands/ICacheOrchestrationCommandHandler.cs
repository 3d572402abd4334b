/*
 * Drives a cache orchestration: create with a typed input model, process, rewind and terminate,
 * each chosen by the request type in the command. Unlike the email sync handler, creation here
 * takes input.
 */
namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;

using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

public interface ICacheOrchestrationCommandHandler
{
    Task<CacheOrchestrationModel> HandleAsync(CacheOrchestrationCommand<OrchestrationCreateRequest<CacheOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

    /// <summary>
    /// Process returns a result model rather than the orchestration model.
    /// </summary>
    Task<CacheOrchestrationProcessResultModel> HandleAsync(CacheOrchestrationCommand<CacheOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);

    Task<CacheOrchestrationModel> HandleAsync(CacheOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);

    Task<CacheOrchestrationModel> HandleAsync(CacheOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
