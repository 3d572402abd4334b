/*
 * Carries out create, change and remove commands for client groups, checking inputs against the
 * account, existing groups and clients before calling the repository. Create looks up the account,
 * checks that the name is free and that the clients exist, then takes a new id, builds the
 * aggregate and inserts it. Change loads the stored group and reruns the name or client checks
 * only for values that differ, then applies the request and updates. Remove requires only a
 * request object and deletes by identifier.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands
{
    public class ClientGroupCommandHandler : IClientGroupCommandHandler
    {
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IClientGroupIdGenerator clientGroupIdGenerator;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IClientGroupQueryHandler clientGroupQueryHandler;
        private readonly IClientGroupRepository clientGroupRepository;

        public ClientGroupCommandHandler(IClientGroupRepository clientGroupRepository, IClientGroupQueryHandler clientGroupQueryHandler, IAccountQueryHandler accountQueryHandler, IClientGroupIdGenerator clientGroupIdGenerator, IClientQueryHandler clientQueryHandler)
        {
            this.clientGroupRepository = clientGroupRepository;
            this.clientGroupQueryHandler = clientGroupQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.clientGroupIdGenerator = clientGroupIdGenerator;
            this.clientQueryHandler = clientQueryHandler;
        }

        public async Task<Models.ClientGroupModel> HandleAsync(ClientGroupCommand<ClientGroupCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            
            // The account lookup runs before any group checks; its result is not kept.
            _ = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery{Id = command.Identifier.AccountId}, cancellationToken).ConfigureAwait(false);
            
            await ValidateNameIsNotInUseAsync(command.Identifier.AccountId, command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateClientIdsAsync(command.Identifier.AccountId, command.Request.ClientIds, cancellationToken).ConfigureAwait(false);
            
            // The new id is requested only after every check has passed. It is written back onto
            // the command's identifier so that the aggregate constructor reads it.
            command.Identifier.Id = await clientGroupIdGenerator.GetNextIdAsync(command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            
            // The aggregate applies its own rules as well, so an empty client list that
            // ValidateClientIdsAsync lets through still throws here.
            var aggregate = new ClientGroupAggregate(command.Identifier, command.Request);
            
            // CreatedByUserId is passed as the acting user, and the repository's model is returned
            // as is.
            return await clientGroupRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        
        public async Task<Models.ClientGroupModel> HandleAsync(ClientGroupCommand<ClientGroupChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // An ETag must be present on the identifier before the stored group is loaded.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            
            var aggregateWithMetadata = await clientGroupRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            
            // Validate name if it's changed
            if (!string.Equals(aggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                // The comparison ignores case, so renaming "Team A" to "team a" skips this lookup,
                // while "Team B" is checked against the account's groups.
                await ValidateNameIsNotInUseAsync(aggregateWithMetadata.Aggregate.AccountId, command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // Validate clients if they are changed
            if (!ListMatcher.Equals(aggregateWithMetadata.Aggregate.ClientIds?.ToList(), command.Request.ClientIds?.ToList()))
            {
                // Both lists are materialized, with null kept as null, and compared with
                // ListMatcher. The requested ids are looked up only when it reports a difference.
                await ValidateClientIdsAsync(command.Identifier.AccountId, command.Request.ClientIds, cancellationToken).ConfigureAwait(false);
            }
            
            // Apply the changed aggregate and update
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            
            // The loaded wrapper, now carrying the applied changes, is what gets updated.
            return await clientGroupRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        
        public async Task HandleAsync(ClientGroupCommand<ClientGroupRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The request carries no data; only its presence is checked before deleting.
            await clientGroupRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Finding a group with this name means the name is taken, and an ObjectNotFoundException
        /// from the lookup means it is free. The InvalidOperationException thrown inside the try is
        /// not caught by that catch, so it reaches the caller with the name in its Data under
        /// NameIsAlreadyInUse.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string accountId, string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(name, nameof(name));

            try
            {
                await clientGroupQueryHandler.HandleAsync(new ClientGroupGetByNameQuery {AccountId = accountId, Name = name}, cancellationToken).ConfigureAwait(false);
                throw new InvalidOperationException($"Name '{name}' is already in use").AddToData("NameIsAlreadyInUse", name);
            }
            catch (ObjectNotFoundException)
            {
                // Not an error
            }
        }

        /// <summary>
        /// A null or empty list returns without any lookup. Otherwise each id must be non-empty and
        /// unique, and then all ids are fetched in one unpaged client query scoped to the account.
        /// </summary>
        private async Task ValidateClientIdsAsync(string accountId, global::System.Collections.Generic.IEnumerable<string> clientIds, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            
            if (clientIds == null || !clientIds.Any())
            {
                // Not required
                return;
            }

            if (clientIds.Any(c => string.IsNullOrEmpty(c)))
            {
                throw new ArgumentException($"{nameof(clientIds)} cannot contain null or empty entries");
            }

            if (clientIds.Count() != clientIds.Distinct().Count())
            {
                throw new ArgumentException($"{nameof(clientIds)} must be unique");
            }
            
            var reply = await clientQueryHandler.HandleAsync(new ClientGetAllQuery{Paged = false, Ids = clientIds, AccountId = accountId}, cancellationToken).ConfigureAwait(false);
            // Clients are indexed by Id. A null Items list becomes an empty lookup, so every
            // requested id then fails the check below.
            var clientLookup = reply.Items?.ToDictionary(p => p.Id) ?? new global::System.Collections.Generic.Dictionary<string, Client.Models.ClientModel>();

            foreach (var clientId in clientIds)
            {
                // Any requested id missing from the reply throws: for ids [c1, c2] with only c1
                // returned, the check fails on c2.
                if (!clientLookup.ContainsKey(clientId))
                {
                    throw new ObjectNotFoundException($"Client {accountId}.{clientId} not found");
                }
            }
        }
    }
}
