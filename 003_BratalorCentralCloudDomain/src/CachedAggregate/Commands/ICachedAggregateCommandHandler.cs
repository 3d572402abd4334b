/*
 * Generic handler for cached aggregates with three commands: add and change, which carry a payload
 * of type T3, and a cache request with no payload. Each returns the model T2.
 */
namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Commands;

using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Models;
using ZettaVision.CloudCore.Domain;

/// <summary>
/// T ties the commands to an aggregate identifier type, and T2 must be a CachedAggregateModel over
/// the same T3 as the requests.
/// </summary>
public interface ICachedAggregateCommandHandler<T, T2, T3>
    where T : AggregateIdentifier
    where T2 : CachedAggregateModel<T3>
    where T3 : class
{
    Task<T2> HandleAsync(CachedAggregateCommand<T, CachedAggregateAddRequest<T3>> command, CancellationToken cancellationToken = default);

    Task<T2> HandleAsync(CachedAggregateCommand<T, CachedAggregateChangeRequest<T3>> command, CancellationToken cancellationToken = default);

    Task<T2> HandleAsync(CachedAggregateCommand<T, CachedAggregateCacheRequest> command, CancellationToken cancellationToken = default);
}
