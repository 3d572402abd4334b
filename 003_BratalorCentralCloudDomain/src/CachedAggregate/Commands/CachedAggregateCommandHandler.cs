/*
 * Handles add, change and cache commands for aggregates that store a cached model. Add builds a
 * new aggregate and inserts it, and change loads the aggregate, replaces its model and updates it.
 * Cache fetches a fresh model through the supplied delegate and tries a change first. It falls
 * back to an add when the aggregate is missing, so the first cache call creates the aggregate and
 * later calls overwrite its model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Aggregate;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Infrastructure;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Models;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Commands
{
    public class CachedAggregateCommandHandler<T, T2, T3, T4> : ICachedAggregateCommandHandler<T, T3, T4>
        where T : AggregateIdentifier
        where T2 : CachedAggregateAggregate<T4>
        where T3 : CachedAggregateModel<T4>
        where T4 : class
    {
        private readonly ICachedAggregateRepository<T, T2, T3, T4> cachedAggregateRepository;
        /// <summary>
        /// Supplied by the caller; given the aggregate id, it returns the current model to cache.
        /// </summary>
        private readonly Func<string, CancellationToken, Task<T4>> GetModelAsync;

        public CachedAggregateCommandHandler(
            ICachedAggregateRepository<T, T2, T3, T4> cachedAggregateRepository,
            Func<string, CancellationToken, Task<T4>> GetModelAsync) 
        {
            this.cachedAggregateRepository = cachedAggregateRepository;
            this.GetModelAsync = GetModelAsync;
        }

        public async Task<T3> HandleAsync(CachedAggregateCommand<T, CachedAggregateAddRequest<T4>> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // T2 needs a public constructor that takes the identifier and the add request, as
            // CachedAggregateAggregate has; without one, Activator throws at run time.
            var aggregate = (T2)Activator.CreateInstance(typeof(T2), command.Identifier, command.Request);
            return await cachedAggregateRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<T3> HandleAsync(CachedAggregateCommand<T, CachedAggregateChangeRequest<T4>> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var aggregateWithMetadata = await cachedAggregateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Replaces the whole model; nothing from the stored model is merged in.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            return await cachedAggregateRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<T3> HandleAsync(CachedAggregateCommand<T, CachedAggregateCacheRequest> command, CancellationToken cancellationToken = default)
        {
            // The model is fetched before either attempt, so it is loaded only once even when the
            // change fails and the add runs.
            var model = await GetModelAsync.Invoke(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

            try
            {
                var incrementCommand = new CachedAggregateCommand<T, CachedAggregateChangeRequest<T4>>(command.Identifier, new CachedAggregateChangeRequest<T4>()
                {
                    Model = model
                });
                return await HandleAsync(incrementCommand, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                var initializeCommand = new CachedAggregateCommand<T, CachedAggregateAddRequest<T4>>(command.Identifier, new CachedAggregateAddRequest<T4>()
                {
                    Model = model
                });
                return await HandleAsync(initializeCommand, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
