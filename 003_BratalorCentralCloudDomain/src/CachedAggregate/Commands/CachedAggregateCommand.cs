/*
 * Pairs an identifier with a cached-aggregate request and hands the optional user id to the base
 * command, where the handler reads it as CreatedByUserId.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Commands
{
    public class CachedAggregateCommand<T, T2> : AggregateCommand<T, T2>
        where T : AggregateIdentifier
        where T2 : ICachedAggregateRequest
    {
        public CachedAggregateCommand(T identifier, T2 request, string userId = null) 
            : base(identifier, request, userId)
        {
        }
    }
}
