/*
 * Wraps a cache orchestration request and its identifier as an aggregate command, passing null as
 * the base constructor's third argument.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;

public class CacheOrchestrationCommand<T> : AggregateCommand<CacheOrchestrationIdentifier, T> where T : IAggregateRequest
{
    public CacheOrchestrationCommand(CacheOrchestrationIdentifier identifier, T request) : base(identifier, request, null)
    {
    }
}
