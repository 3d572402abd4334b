/*
 * Application service for remote users: it creates a login user together with a remote user,
 * attaches a remote user to a user id already set, adds an account as primary, and changes the
 * language. Creation stores the new user and then hands off to the add path. Both account paths
 * end by linking the named client to the remote user's id, and only the add path, and so creation,
 * also refreshes that user's roles. Each write path builds or loads a RemoteUserAggregate, applies
 * the request to it and saves it through the remote user repository.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.User.Aggregate;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Aggregate;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands
{
    public class RemoteUserCommandHandler : IRemoteUserCommandHandler
    {
        private readonly IClientRepository clientRepository;
        private readonly IRemoteUserRepository remoteUserRepository;
        private readonly IUserReader userReader;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IUserRepository userRepository;
        private readonly UserRoleUpdater userRoleUpdater;

        public RemoteUserCommandHandler(IRemoteUserRepository remoteUserRepository, UserRoleUpdater userRoleUpdater, IUserRepository userRepository, IClientRepository clientRepository, IUserReader userReader, ILanguageQueryHandler languageQueryHandler)
        {
            this.remoteUserRepository = remoteUserRepository;
            this.userRoleUpdater = userRoleUpdater;
            this.userRepository = userRepository;
            this.clientRepository = clientRepository;
            this.userReader = userReader;
            this.languageQueryHandler = languageQueryHandler;
        }

        // Create RemoteUser and RemoteUserAccount

        public async Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Password and email are checked before any write, and the normalized email replaces
            // the one on the incoming request.
            PasswordValidator.Validate(command.Request.Password);
            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            var createRequest = new UserCreateRequest
            {
                Email = command.Request.Email,
                Password = command.Request.Password,
                PasswordSetupRequired = false
            };
            var aggregate = new UserAggregate(createRequest);
            var createdUser = await this.userRepository.InsertAsync(aggregate, createRequest.Password, cancellationToken).ConfigureAwait(false);
            // The new user's id is written into the shared identifier, so the remote user created
            // next gets the same id as the login user.
            command.Identifier.Id = createdUser.Id;

            // Delegates to the add handler with a fresh request holding only the account and
            // client ids, keeping the original CreatedByUserId.
            return await this.HandleAsync(new RemoteUserCommand<RemoteUserAddRequest>(command.Identifier, new RemoteUserAddRequest { AccountId = command.Request.AccountId, ClientId = command.Request.ClientId }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        }

        // Add RemoteUser and RemoteUserAccount to existing User

        public async Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The identifier must already carry an id; on the create path it was set from the
            // inserted user.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            var existingUser = await this.userReader.HandleAsync(new UserGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

            var aggregate = new RemoteUserAggregate(command.Identifier, command.Request);
            var model = await this.remoteUserRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // The client link and the role refresh run after the insert and use the stored model's
            // id, so a failure in either leaves the inserted remote user in place.
            await this.SetUserIdOnClientRemoteClientAsync(command.Request.AccountId, command.Request.ClientId, model.Id, cancellationToken).ConfigureAwait(false);
            await this.userRoleUpdater.UpdateRolesAsync(model.Id, cancellationToken).ConfigureAwait(false);

            return model;
        }

        // Add RemoteUserAccount to existing RemoteUser as PrimaryAccount

        public async Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserAddAccountAsPrimaryRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var remoteUser = await this.remoteUserRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Apply replaces any existing entry for the account and marks it primary; a rejected
            // account list throws here, before UpdateAsync runs.
            remoteUser.Aggregate.Apply(command.Request);
            var model = await this.remoteUserRepository.UpdateAsync(remoteUser, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // Unlike the add path, no role refresh follows the link.
            await this.SetUserIdOnClientRemoteClientAsync(command.Request.AccountId, command.Request.ClientId, model.Id, cancellationToken).ConfigureAwait(false);

            return model;
        }

        // Change RemoteUser Language

        public async Task<RemoteUserModel> HandleAsync(RemoteUserCommand<RemoteUserChangeLanguageIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The caller's ETag is discarded before loading, so LoadAsync receives an identifier
            // without one.
            command.Identifier.ETag = null;
            // The language is checked before loading, so an empty or unpublished id fails without
            // touching the remote user.
            await this.ValidateLanguageAsync(command.Request.LanguageId, cancellationToken).ConfigureAwait(false);

            var remoteUser = await this.remoteUserRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            remoteUser.Aggregate.Apply(command.Request);
            return await this.remoteUserRepository.UpdateAsync(remoteUser, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// All three ids must be non-empty, checked before the load; the client is then loaded by
        /// account and client id, given a link request carrying the user id, and saved with no
        /// acting user id.
        /// </summary>
        private async Task SetUserIdOnClientRemoteClientAsync(string accountId, string clientId, string userId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(clientId, nameof(clientId));
            RequiredStringValidator.Validate(userId, nameof(userId));

            var client = await this.clientRepository.LoadAsync(new ClientIdentifier { AccountId = accountId, Id = clientId }, cancellationToken).ConfigureAwait(false);
            var request = new ClientLinkRemoteClientRequest { UserId = userId, };
            client.Aggregate.Apply(request);
            await this.clientRepository.UpdateAsync(client, request, null, cancellationToken).ConfigureAwait(false);
        }

        private async Task ValidateLanguageAsync(string languageId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(languageId, nameof(languageId));
            var language = await this.languageQueryHandler.HandleAsync(
                                 new LanguageGetByIdQuery { Id = languageId },
                                 cancellationToken)
                                     .ConfigureAwait(false);
            // Only published languages are accepted; an unpublished one throws
            // InvalidOperationException.
            if (!language.Published)
            {
                throw new InvalidOperationException($"Cannot set remote user language id to an a non-published language");
            }
        }
    }
}
