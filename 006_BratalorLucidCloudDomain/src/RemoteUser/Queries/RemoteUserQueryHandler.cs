/*
 * Answers remote-user queries by reading the remote user and adding its sign-in user and linked
 * clients. The detail queries are layered: the MP-details query calls the with-details query,
 * which calls the plain by-id query, which validates the id before reading. The by-email queries
 * first resolve the email to a user id and then enter that chain. The event queries read the event
 * stream of one remote user, and the details form adds account and administrator information to
 * it.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries
{
    /// <summary>
    /// Reads remote users (their id is their sign-in user's id), with their user and the clients
    /// they are linked to in each account.
    /// </summary>
    public class RemoteUserQueryHandler : IRemoteUserQueryHandler
    {
        private readonly IRemoteUserReader remoteUserReader;
        private readonly IUserReader userReader;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IAggregateEventReader aggregateEventReader;

        public RemoteUserQueryHandler(IRemoteUserReader remoteUserReader, IUserReader userReader, IClientQueryHandler clientQueryHandler,
            IAccountReader accountReader, IAdministratorReader administratorReader, IAggregateEventReader aggregateEventReader)
        {
            this.remoteUserReader = remoteUserReader;
            this.userReader = userReader;
            this.clientQueryHandler = clientQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.aggregateEventReader = aggregateEventReader;
        }

        public async Task<RemoteUserModel> HandleAsync(RemoteUserGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // An empty or missing id is rejected here, before any read. Every by-id path in this
            // class passes through this method except the event query, which calls the reader
            // directly.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await remoteUserReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<RemoteUserWithDetailsModel> HandleAsync(RemoteUserGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var remoteUser = await HandleAsync(new RemoteUserGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);
            // The user is looked up by the remote user's own id, so both records must share one
            // id.
            var user = await userReader.HandleAsync(new UserGetByIdQuery { Id = remoteUser.Id }, cancellationToken).ConfigureAwait(false);
            return new RemoteUserWithDetailsModel { RemoteUser = remoteUser, User = UserMapper.Map(user) };
        }

        public async Task<RemoteUserWithMPDetailsModel> HandleAsync(RemoteUserGetByIdWithMPDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var details = await HandleAsync(new RemoteUserGetByIdWithDetailsQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);

            // One client per linked account, in the order the accounts were linked.
            var clients = new List<ClientSummaryModel>();
            // A null Accounts list yields an empty Clients list. Clients are fetched one at a
            // time, so two linked accounts mean two sequential summary reads, each keyed by the
            // account id and the client id stored for that account.
            foreach (var account in details.RemoteUser.Accounts ?? Enumerable.Empty<RemoteUserAccountModel>())
            {
                clients.Add(await clientQueryHandler.HandleAsync(new ClientGetSummaryByIdQuery { AccountId = account.Id, Id = account.ClientId }, cancellationToken).ConfigureAwait(false));
            }

            return new RemoteUserWithMPDetailsModel { RemoteUser = details.RemoteUser, User = details.User, Clients = clients };
        }

        public async Task<RemoteUserWithMPDetailsModel> HandleAsync(RemoteUserGetByEmailWithMPDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // Because the email is resolved first, an unknown email throws ObjectNotFoundException
            // before any details are read.
            var remoteUser = await HandleAsync(new RemoteUserGetByEmailQuery { Email = query.Email }, cancellationToken).ConfigureAwait(false);
            return await HandleAsync(new RemoteUserGetByIdWithMPDetailsQuery { Id = remoteUser.Id }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Who a client's remote link belongs to: the client's email and, once linked, its user.
        /// </summary>
        public async Task<RemoteUserLinkInfoModel> HandleAsync(RemoteUserGetLinkInfoQuery query, CancellationToken cancellationToken = default)
        {
            var client = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery { AccountId = query.AccountId, Id = query.ClientId }, cancellationToken).ConfigureAwait(false);

            // Email and UserId come back null, rather than throwing, when the client has no
            // contact info or no remote link.
            return new RemoteUserLinkInfoModel
            {
                AccountId = client.AccountId,
                ClientId = client.Id,
                Email = client.ContactInfo?.Email,
                UserId = client.RemoteClient?.UserId
            };
        }

        /// <summary>
        /// The email names a sign-in user; the remote user is the one with that user's id.
        /// </summary>
        public async Task<RemoteUserModel> HandleAsync(RemoteUserGetByEmailQuery query, CancellationToken cancellationToken = default)
        {
            // The null check covers only the user lookup. Once a user is found, a missing remote
            // user with that id is left to the by-id read.
            var user = await userReader.GetUserWithEmail(query.Email, cancellationToken).ConfigureAwait(false)
                ?? throw new ObjectNotFoundException("RemoteUser with Email " + query.Email + " not found");
            return await HandleAsync(new RemoteUserGetByIdQuery { Id = user.Id }, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventModel>> HandleAsync(RemoteUserGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            // The remote user is passed as a delegate, so the event reader decides when to load
            // it. The order direction and the paging come from the query.
            return await aggregateEventReader.GetAllAsync(() => remoteUserReader.HandleAsync(new RemoteUserGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RemoteUserGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // Events are fetched through the plain event query first. The extension then adds
            // account and administrator details to that same page.
            var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<RemoteUserModel>> HandleAsync(RemoteUserGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Filtering, ordering and paging are left entirely to the reader.
            return await remoteUserReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
