/*
 * Carries out the write commands for clients inside an account: creating adult, child and remote
 * clients, editing contact and person details, images, and the archive and favorite flags, and
 * sending remote scan or share invitations. Most handlers follow one pattern: check the request,
 * load the client aggregate from the repository, apply a request to it, then persist it with
 * UpdateAsync and return the stored model. Creation works differently: it validates and normalizes
 * input, gets the next id for the account from the id generator, builds a new aggregate, inserts
 * it and marks the account's metrics dirty. The remote paths also create or sign in a user, link a
 * remote-user record, schedule reminders and send notifications. The invitation helpers call back
 * into this class's own mark-invite-sent handler to record what was sent.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Commands;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Aggregate;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;

using Bratalor.Lucid.Cloud.Domain.Client.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;
using ZettaVision.CloudCore.Domain.Repository.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Exceptions;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using System.Runtime.CompilerServices;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands
{
    /// <summary>
    /// Each public HandleAsync overload takes a ClientCommand that wraps one request type together
    /// with a ClientIdentifier. Several overloads call one another: the bulk favorite handler and
    /// the invitation helpers reuse the single-client handlers instead of working with the
    /// repository themselves.
    /// </summary>
    public class ClientCommandHandler : IClientCommandHandler
    {
        /// <summary>
        /// The handler keeps no state beyond these injected collaborators, which are set once in
        /// the constructor; everything else lives in the command passed to each call.
        /// </summary>
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IClientFavoriteOrderRepository clientFavoriteOrderRepository;
        private readonly IClientIdGenerator clientIdGenerator;
        private readonly IClientImageRepository clientImageRepository;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IClientRepository clientRepository;
        private readonly ICommonConfig commonConfig;
        private readonly IEmailer emailer;
        private readonly INotificationTemplateCommandHandler notificationTemplateCommandHandler;
        private readonly INotificationTemplateQueryHandler notificationTemplateQueryHandler;
        private readonly IPhoneValidator phoneValidator;
        private readonly IReminderCommandHandler reminderCommandHandler;
        private readonly IRemoteUserCommandHandler remoteUserCommandHandler;
        private readonly IRemoteUserReader remoteUserReader;
        private readonly IAccountMetricCommandHandler accountMetricCommandHandler;
        private readonly IUserLoginHandler userLoginHandler;
        private readonly IUserNotificationCommandHandler userNotificationCommandHandler;
        private readonly IUserReader userReader;
        private readonly IUserRepository userRepository;

        /// <summary>
        /// Stores each dependency as given. No argument is checked for null here, so a missing
        /// dependency only shows up when a handler first uses it.
        /// </summary>
        public ClientCommandHandler(
            IClientRepository clientRepository,
            IClientQueryHandler clientQueryHandler,
            IClientImageRepository clientImageRepository,
            IPhoneValidator phoneValidator,
            IAccountQueryHandler accountQueryHandler,
            IClientIdGenerator clientIdGenerator,
            IClientFavoriteOrderRepository clientFavoriteOrderRepository,
            ICommonConfig commonConfig,
            INotificationTemplateQueryHandler notificationTemplateQueryHandler,
            INotificationTemplateCommandHandler notificationTemplateCommandHandler,
            IUserNotificationCommandHandler userNotificationCommandHandler,
            IEmailer emailer,

            IReminderCommandHandler reminderCommandHandler,
            IUserLoginHandler userLoginHandler,
            IUserRepository userRepository,
            IUserReader userReader,
            IRemoteUserCommandHandler remoteUserCommandHandler,
            IRemoteUserReader remoteUserReader,
            IAccountMetricCommandHandler accountMetricCommandHandler)
        {
            this.clientRepository = clientRepository;
            this.clientQueryHandler = clientQueryHandler;
            this.clientImageRepository = clientImageRepository;
            this.phoneValidator = phoneValidator;
            this.accountQueryHandler = accountQueryHandler;
            this.clientIdGenerator = clientIdGenerator;
            this.clientFavoriteOrderRepository = clientFavoriteOrderRepository;
            this.commonConfig = commonConfig;
            this.notificationTemplateQueryHandler = notificationTemplateQueryHandler;
            this.notificationTemplateCommandHandler = notificationTemplateCommandHandler;
            this.userNotificationCommandHandler = userNotificationCommandHandler;
            this.emailer = emailer;

            this.reminderCommandHandler = reminderCommandHandler;
            this.userLoginHandler = userLoginHandler;
            this.userRepository = userRepository;
            this.userReader = userReader;
            this.remoteUserCommandHandler = remoteUserCommandHandler;
            this.remoteUserReader = remoteUserReader;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
        }

        /// <summary>
        /// Creates an adult client from person and contact details. All input is checked and
        /// normalized before the id generator is called, so a rejected request never reaches it.
        /// The metric update runs only after the insert has returned.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // These null checks come first because later steps dereference PersonInfo and
            // ContactInfo without checking them again.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            if (command.Request.PersonInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.PersonInfo));
            }
            if (command.Request.ContactInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.ContactInfo));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            // The account lookup's result is not kept. It is awaited before any write, so any
            // exception it raises stops creation before an id is generated or anything is
            // inserted.
            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);

            // The normalized address is written back into the request, so the uniqueness check and
            // the stored client both see the same form. This also changes the caller's request
            // object.
            command.Request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(command.Request.ContactInfo.Email, nameof(command.Request.ContactInfo.Email));
            // Rejects the request when another client in the same account already has this
            // address; clients in other accounts do not count.
            await ValidateUniqueEmailAsync(command.Identifier.AccountId, command.Request.ContactInfo.Email, cancellationToken).ConfigureAwait(false);
            // Phone is optional. Only a non-null value is normalized to E.164, and the result is
            // written back in place.
            if (command?.Request?.ContactInfo?.Phone != null)
            {
                command.Request.ContactInfo.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.ContactInfo.Phone);
            }

            // The URL and account id go to the image repository, which returns the image reference
            // that is stored on the aggregate instead of the raw URL.
            ImageReferenceModel imageReference = await clientImageRepository.ValidateAndGetImageReferenceAsync(command.Request.ImageUrl, command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            ClientCreateForAggregateRequest aggregateRequest = new ClientCreateForAggregateRequest
            {
                Image = imageReference,
                PersonInfo = command.Request.PersonInfo,
                ContactInfo = command.Request.ContactInfo
            };
            // The generated id is written onto the command's identifier, so from here on the
            // aggregate, the repository and the caller all see the new id.
            command.Identifier.Id = await clientIdGenerator.GetNextIdAsync(command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            ClientAggregate clientAggregate = new ClientAggregate(command.Identifier, aggregateRequest);
            // The original request is passed along with the aggregate, as in every insert and
            // update in this class.
            ClientModel model = await clientRepository.InsertAsync(clientAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            // Marks the account's metrics dirty once the client exists; only the account id from
            // the stored model is needed.
            await accountMetricCommandHandler.HandleAsync(new AccountMetricCommand<AccountMetricMarkDirtyRequest>(new AccountMetricIdentifier {Id =  model.AccountId }, new AccountMetricMarkDirtyRequest()), cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Creates a client linked to a remote user. That user is either created here with the
        /// given password or is an existing user whose credentials must log in. Besides the plain
        /// creation steps, it pre-authorizes remote scanning, schedules reminders and links the
        /// remote-user record to this account and client. At the end it re-reads the client and
        /// returns that result.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientCreateRemoteRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            if (command.Request.PersonInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.PersonInfo));
            }

            if (command.Request.ContactInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.ContactInfo));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            // Unlike the plain create, the account model is kept, because its customer email is
            // compared with the client's email just below.
            AccountModel account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);

            command.Request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(command.Request.ContactInfo.Email, nameof(command.Request.ContactInfo.Email));
            if(account.Customer?.Email?.ToLowerInvariant() == command.Request.ContactInfo.Email.ToLowerInvariant())
            {
                throw (new InvalidOperationException("Cannot use the same email address as the account.")).AddToData("ClientCreateRemote.AccountCustomerEmail");
            }

            await ValidateUniqueEmailAsync(command.Identifier.AccountId, command.Request.ContactInfo.Email, cancellationToken).ConfigureAwait(false);

            if (command?.Request?.ContactInfo?.Phone != null)
            {
                command.Request.ContactInfo.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.ContactInfo.Phone);
            }

            // An existing user's password only has to be non-empty, because the login below is
            // what checks it. A new user's password must pass PasswordValidator because it becomes
            // that user's password.
            if (command.Request.IsExistingUser)
            {
                RequiredStringValidator.Validate(command.Request.Password, nameof(command.Request.Password));
            }
            else
            {
                PasswordValidator.Validate(command.Request.Password);
            }

            // Both branches assign userId, and it is the id used for the remote-user lookup and
            // for the link steps further down.
            string userId;

            if (!command.Request.IsExistingUser)
            {
                // The new user's email is the client's normalized email. PasswordSetupRequired is
                // false because the password is supplied now.
                UserAggregate userAggregate = new UserAggregate(new UserCreateRequest
                {
                    Email = command.Request.ContactInfo.Email,
                    PasswordSetupRequired = false
                });
                ConfiguredTaskAwaitable<ZettaVision.CloudCore.Domain.User.Models.UserModel> userInsertTask = userRepository.InsertAsync(userAggregate, command.Request.Password, cancellationToken).ConfigureAwait(false);
                ZettaVision.CloudCore.Domain.User.Models.UserModel user = await userInsertTask;
                userId = user.Id;
            }
            else
            {
                try
                {
                    ConfiguredTaskAwaitable<ZettaVision.CloudCore.Domain.User.Models.UserLoginResponseModel> loginTask = userLoginHandler.HandleAsync(new UserLoginRequest
                    {
                        UserName = command.Request.ContactInfo.Email,
                        Password = command.Request.Password,
                    }, cancellationToken).ConfigureAwait(false);
                    ZettaVision.CloudCore.Domain.User.Models.UserLoginResponseModel loginResponse = await loginTask;
                    // The user id is taken from the id token payload of the login response. A
                    // wrong password or unknown email ends in the catch below instead.
                    userId = loginResponse.IdTokenPayload.UserId;
                }
                catch(Exception err)
                {
                    err.AddToData("ClientCreateRemote.InvalidPassword");
                    throw err;
                }
            }

            // If remoteUser is null after this block, no remote-user record exists yet for userId.
            // That decides below whether the account goes into a new record or is added to an
            // existing one.
            RemoteUser.Models.RemoteUserModel remoteUser;
            try
            {
                ConfiguredTaskAwaitable<RemoteUser.Models.RemoteUserModel> getRemoteUserTask = remoteUserReader.HandleAsync(new RemoteUserGetByIdQuery()
                {
                    Id = userId
                }, cancellationToken).ConfigureAwait(false);
                remoteUser = await getRemoteUserTask;
            }
            catch (ObjectNotFoundException)
            {
                remoteUser = null;
            }
            // The image reference, the new id and the aggregate are produced the same way as in
            // the plain create.
            ConfiguredTaskAwaitable<ZettaVision.CloudCore.Domain.Models.ImageReferenceModel> imageValidateTask = clientImageRepository.ValidateAndGetImageReferenceAsync(command.Request.ImageUrl, command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            ZettaVision.CloudCore.Domain.Models.ImageReferenceModel imageReference = await imageValidateTask;
            ClientCreateForAggregateRequest aggregateRequest = new ClientCreateForAggregateRequest
            {
                Image = imageReference,
                PersonInfo = command.Request.PersonInfo,
                ContactInfo = command.Request.ContactInfo
            };
            ConfiguredTaskAwaitable<string> clientIdGeneratorTask = clientIdGenerator.GetNextIdAsync(command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            command.Identifier.Id = await clientIdGeneratorTask;
            ClientAggregate clientAggregate = new ClientAggregate(command.Identifier, aggregateRequest);
            // Scan authorization is applied to the new aggregate before the insert. The client is
            // therefore stored already authorized with the requested scan preferences, without
            // going through the separate authorize handler and its notification.
            clientAggregate.Apply(new ClientAuthorizeRemoteClientScanRequest
            {
                ScanPreferences = command.Request.ScanPreferences
            });
            // The reminder targets the id generated above and is created before the insert below
            // runs. The offsets 1, 3 and 7 are passed to DaysAfterCalculator to produce its dates,
            // the same offsets and type the scan-authorization handler uses.
            await reminderCommandHandler.HandleAsync(new ReminderCommand<ReminderCreateOrChangeRequest>(new ReminderIdentifier(), new ReminderCreateOrChangeRequest
                {
                    Dates = DaysAfterCalculator.CalculateDaysAfter(new int[] { 1, 3, 7 }),
                    Target = new ReminderTargetModel
                    {
                        AccountId = command.Identifier.AccountId,
                        ClientId = command.Identifier.Id,
                    },
                    Type = ReminderTypeEnum.RemotePendingScanForRemoteUser
                }, command.CreatedByUserId),
                cancellationToken).ConfigureAwait(false);

           // The insert runs only after the user, remote-user lookup, image, id and reminder steps
           // have all completed without an exception.
           ClientModel model = await clientRepository.InsertAsync(clientAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await accountMetricCommandHandler.HandleAsync(new AccountMetricCommand<AccountMetricMarkDirtyRequest>(new AccountMetricIdentifier { Id = model.AccountId }, new AccountMetricMarkDirtyRequest()), cancellationToken).ConfigureAwait(false);

            // A user without a remote-user record gets a new one holding this account and client.
            // An existing record instead gets this account added as its primary one through
            // RemoteUserAddAccountAsPrimaryRequest.
            if (remoteUser == null)
            {
                await remoteUserCommandHandler.HandleAsync(new RemoteUserCommand<RemoteUserAddRequest>(new RemoteUserIdentifier { Id = userId }, new RemoteUserAddRequest
                {
                    AccountId = model.AccountId,
                    ClientId = model.Id,
                }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
            }
            else
            {
                await remoteUserCommandHandler.HandleAsync(new RemoteUserCommand<RemoteUserAddAccountAsPrimaryRequest>(new RemoteUserIdentifier { Id = userId }, new RemoteUserAddAccountAsPrimaryRequest
                {
                    AccountId = model.AccountId,
                    ClientId = model.Id,
                }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
            }

            // The client is re-read through the query handler instead of returning the insert
            // result, so the returned model is the state as queried after the remote-user step.
            model = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = model.AccountId,
                Id = model.Id
            }, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Creates a child client under an existing parent in the same account. Nesting is limited
        /// to one level: the parent is looked up by id and must not have a ParentId itself. A child
        /// carries only person info, an image and the parent id, with no contact info of its own.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientCreateChildRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);

            RequiredStringValidator.Validate(command.Request.ParentId, nameof(command.Request.ParentId));
            // The parent lookup also confirms that the parent exists in this account before
            // anything is created.
            ClientModel parentModel = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Request.ParentId
            }, cancellationToken).ConfigureAwait(false);
            // Example: A is a top-level client and B was created as A's child. A request to create
            // a child of B throws here with a message naming B and A, so chains deeper than parent
            // and child cannot form.
            if (parentModel.ParentId != null)
            {
                throw new InvalidOperationException($"Parent {command.Request.ParentId} cannot be a child client.  Parent {command.Request.ParentId} is a child of {parentModel.ParentId}");
            }

            ImageReferenceModel imageReference = await clientImageRepository.ValidateAndGetImageReferenceAsync(command.Request.ImageUrl, command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            ClientCreateChildForAggregateRequest aggregateRequest = new ClientCreateChildForAggregateRequest
            {
                Image = imageReference,
                ParentId = command.Request.ParentId,
                PersonInfo = command.Request.PersonInfo
            };
            command.Identifier.Id = await clientIdGenerator.GetNextIdAsync(command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            ClientAggregate clientAggregate = new ClientAggregate(command.Identifier, aggregateRequest);
            ClientModel model = await clientRepository.InsertAsync(clientAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            await accountMetricCommandHandler.HandleAsync(new AccountMetricCommand<AccountMetricMarkDirtyRequest>(new AccountMetricIdentifier { Id = model.AccountId }, new AccountMetricMarkDirtyRequest()), cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Authorizes remote scanning for an existing client, then notifies or invites the client
        /// and schedules scan reminders. The notification step may itself update the client by
        /// marking an invite as sent.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientAuthorizeRemoteClientScanRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Any ETag from the caller is cleared before loading, so unlike the change handlers
            // this one neither requires nor uses a version tag from the caller.
            command.Identifier.ETag = null;
            AggregateWithMetadata<ClientAggregate> clientAggregate = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
            clientAggregate.Aggregate.Apply(command.Request);

            ConfiguredTaskAwaitable<ClientModel> updateTask = clientRepository.UpdateAsync(clientAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            ClientModel model = await updateTask;

            // The same awaitable variable is reused for the notification step. Its result may be a
            // newer model of this client, or a model of its parent when the client is a child.
            updateTask = SendAuthorizationNotificationToClientAsync(model).ConfigureAwait(false);
            ClientModel sentModel = await updateTask;
            // The notification result replaces the model only when it belongs to the same client.
            // Example: authorizing child C of parent P sends P's invite and returns P's model,
            // whose Id differs from C's, so C's updated model is kept. For a top-level client the
            // freshly marked model replaces it. A null result leaves the model unchanged.
            if (sentModel != null && sentModel.Id == model.Id)
            {
                model = sentModel;
            }

            // Reminders are scheduled after the notification, for the client named in the command
            // identifier. They use the same offsets and type as when a remote client is created.
            await reminderCommandHandler.HandleAsync(new ReminderCommand<ReminderCreateOrChangeRequest>(new ReminderIdentifier(), new ReminderCreateOrChangeRequest
            {
                Dates = DaysAfterCalculator.CalculateDaysAfter(new int[] { 1, 3, 7 }),
                Target = new ReminderTargetModel
                {
                    AccountId = command.Identifier.AccountId,
                    ClientId = command.Identifier.Id,
                },
                Type = ReminderTypeEnum.RemotePendingScanForRemoteUser
            }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Authorizes sharing with the client and sends a share invitation; no reminder is
        /// scheduled on this path. Passing the Share type forces the notification helper to send a
        /// share invite, whether or not the client already has a remote user.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientAuthorizeRemoteClientShareRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // As with scan authorization, any ETag from the caller is discarded before loading.
            command.Identifier.ETag = null;
            AggregateWithMetadata<ClientAggregate> clientAggregate = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
            clientAggregate.Aggregate.Apply(command.Request);

            ClientModel model = await clientRepository.UpdateAsync(clientAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            

            ClientModel sentModel = await SendAuthorizationNotificationToClientAsync(model, ClientRemoteInvitationTypeEnum.Share).ConfigureAwait(false);
            // Same rule as in the scan handler: only a model of the same client replaces the one
            // returned by the update.
            if (sentModel != null && sentModel.Id == model.Id)
            {
                model = sentModel;
            }

            return model;
        }

        /// <summary>
        /// Replaces a client's person info, contact info and image. A non-empty ETag is required,
        /// and it stays on the identifier passed to LoadAsync.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            if (command.Request.ContactInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.ContactInfo));
            }

            if (command.Request.PersonInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.PersonInfo));
            }

            // Email and phone are normalized in place before the stored client is loaded, so the
            // comparison below uses the normalized form.
            command.Request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(command.Request.ContactInfo.Email, nameof(command.Request.ContactInfo.Email));
            if (command.Request.ContactInfo.Phone != null)
            {
                command.Request.ContactInfo.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.ContactInfo.Phone);
            }

            AggregateWithMetadata<ClientAggregate> clientAggregateWithMetadata = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);

            if (clientAggregateWithMetadata.Aggregate.ContactInfo.Email.ToLowerInvariant() != command.Request.ContactInfo.Email.ToLowerInvariant())
            {
                await ValidateUniqueEmailAsync(command.Identifier.AccountId, command.Request.ContactInfo.Email, cancellationToken).ConfigureAwait(false);
            }

            ImageReferenceModel imageReference;
            // The image is validated again only when the requested URL differs from the stored
            // one; otherwise Map converts the stored reference back. When there is no stored image
            // and no requested URL, both sides are null, Map receives null and the image stays
            // null.
            if (clientAggregateWithMetadata.Aggregate.Image?.Url != command.Request.ImageUrl)
            {
                imageReference = await clientImageRepository.ValidateAndGetImageReferenceAsync(command.Request.ImageUrl, command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                imageReference = Map(clientAggregateWithMetadata.Aggregate.Image);
            }

            ClientChangeForAggregateRequest aggregateRequest = new ClientChangeForAggregateRequest
            {
                Image = imageReference,
                PersonInfo = command.Request.PersonInfo,
                ContactInfo = command.Request.ContactInfo
            };

            // Apply changes the loaded aggregate in place, and UpdateAsync then receives the same
            // wrapper with its metadata.
            clientAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            
            return await clientRepository.UpdateAsync(clientAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Records on the client that an invitation of the requested type was sent. The invitation
        /// helpers call this after sending the email, and the model it returns is what those
        /// helpers hand back.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientMarkInviteSentRemoteClientRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The ETag is discarded, which matches the invitation helpers building this identifier
            // from only the account id and client id.
            command.Identifier.ETag = null;
            AggregateWithMetadata<ClientAggregate> clientAggregate = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
            clientAggregate.Aggregate.Apply(command.Request);

            return await clientRepository.UpdateAsync(clientAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Updates a child client's person info and image. Unlike ClientChangeRequest there is no
        /// contact info. The image URL goes to the image repository on every call, whether or not
        /// it changed.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientChangeChildRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            if (command.Request.PersonInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.PersonInfo));
            }

            AggregateWithMetadata<ClientAggregate> clientAggregateWithMetadata = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);

            ImageReferenceModel imageReference = await clientImageRepository.ValidateAndGetImageReferenceAsync(command.Request.ImageUrl, command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            ClientChangeChildForAggregateRequest aggregateRequest = new ClientChangeChildForAggregateRequest
            {
                Image = imageReference,
                PersonInfo = command.Request.PersonInfo
            };

            clientAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            return await clientRepository.UpdateAsync(clientAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stores an uploaded image for the account and returns the reference the repository
        /// creates; no client is loaded or changed.
        /// </summary>
        public async Task<ImageReferenceModel> HandleAsync(ClientCommand<ClientUploadImageRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The limit includes its boundary: a file of exactly 6,000,000 bytes passes and one of
            // 6,000,001 bytes is refused. The size is checked before the account id is validated.
            if (command.Request.File.Length > 6000000)
            {
                throw new InvalidOperationException("File cannot be larger than 6,000,000 bytes");
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            return await clientImageRepository.InsertAsync(command.Identifier.AccountId, command.Request.File, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets a new image on an existing client. Both an ETag and a non-empty ImageUrl are
        /// required, so an empty URL cannot be used here to clear the image; the remove-image
        /// handler does that.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientChangeImageRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.ImageUrl, nameof(command.Request.ImageUrl));

            AggregateWithMetadata<ClientAggregate> clientAggregateWithMetadata = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);

            ImageReferenceModel imageReference = await clientImageRepository.ValidateAndGetImageReferenceAsync(command.Request.ImageUrl, command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);
            ClientChangeImageForAggregateRequest aggregateRequest = new ClientChangeImageForAggregateRequest
            {
                Image = imageReference
            };

            clientAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            return await clientRepository.UpdateAsync(clientAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes the client's image. The request itself is applied to the aggregate, and the
        /// image repository is not called.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientRemoveImageRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            AggregateWithMetadata<ClientAggregate> clientAggregateWithMetadata = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
            clientAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await clientRepository.UpdateAsync(clientAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the archived flag. Unlike the change handlers, this handler does not validate an
        /// ETag before loading.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientChangeArchivedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            AggregateWithMetadata<ClientAggregate> clientAggregateWithMetadata = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
            clientAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await clientRepository.UpdateAsync(clientAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the favorite flag on one client. No ETag is validated, which lets the bulk handler
        /// call it with identifiers built from just an account id and a client id.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientChangeIsFavoriteRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            AggregateWithMetadata<ClientAggregate> clientAggregateWithMetadata = await clientRepository.LoadAsync(command.Identifier, cancellationToken: cancellationToken).ConfigureAwait(false);
            clientAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await clientRepository.UpdateAsync(clientAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets or clears the favorite flag on many clients at once. All ids are validated and
        /// looked up before any change is made. Each client whose flag differs is then updated
        /// through the single-client handler, one at a time.
        /// </summary>
        public async Task HandleAsync(ClientCommand<ClientChangeIsFavoriteBulkRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // Null and empty lists are treated alike; when both lists are null or empty, the call
            // returns without touching anything.
            bool hasFavoriteClientIds = command.Request.FavoriteClientIds != null && command.Request.FavoriteClientIds.Any();
            bool hasNotFavoriteClientIds = command.Request.NotFavoriteClientIds != null && command.Request.NotFavoriteClientIds.Any();
            if (!hasFavoriteClientIds && !hasNotFavoriteClientIds)
            {
                return;
            }

            List<string> ids = new List<string>();
            if (hasFavoriteClientIds)
            {
                // Duplicates are found by comparing counts: [a, a, b] has 3 items but only 2
                // distinct ones, so it is refused.
                if (command.Request.FavoriteClientIds.Count() != command.Request.FavoriteClientIds.Distinct().Count())
                {
                    throw new ArgumentException("FavoriteClientIds must be unique");
                }

                ids.AddRange(command.Request.FavoriteClientIds);
            }

            if (hasNotFavoriteClientIds)
            {
                if (command.Request.NotFavoriteClientIds.Count() != command.Request.NotFavoriteClientIds.Distinct().Count())
                {
                    throw new ArgumentException("NotFavoriteClientIds must be unique");
                }

                ids.AddRange(command.Request.NotFavoriteClientIds);
            }

            // An id cannot be both set and cleared. Example: favorites [a, b] with not-favorites
            // [b, c] throws because b is in both lists.
            if (hasFavoriteClientIds && hasNotFavoriteClientIds && command.Request.FavoriteClientIds.Any(id => command.Request.NotFavoriteClientIds.Contains(id)))
            {
                throw new InvalidOperationException("FavoriteClientIds and NotFavoriteClientIds cannot cantain any of the same ids.");
            }

            // One unpaged query fetches every requested client by id within the account, so the
            // existence check below needs no separate call per id.
            IEnumerable<ClientModel> clients = (await clientQueryHandler.HandleAsync(new ClientGetAllQuery
            {
                AccountId = command.Identifier.AccountId,
                Paged = false,
                Ids = ids
            }, cancellationToken).ConfigureAwait(false)).Items;

            // A null item list becomes an empty dictionary, and every requested id then fails the
            // existence check.
            Dictionary<string, ClientModel> clientDictionary = clients?.ToDictionary(c => c.Id) ?? new Dictionary<string, ClientModel>();
            // Any id missing from the result aborts the whole call with a not-found exception
            // before any favorite flag has been changed.
            foreach (string id in ids)
            {
                if (!clientDictionary.ContainsKey(id))
                {
                    throw new ObjectNotFoundException($"Client {command.Identifier.AccountId}.{id} not found");
                }
            }

            // Only clients whose current flag differs are updated, so a client that is already a
            // favorite is not loaded or saved. Each update is awaited in turn, so an exception
            // partway through leaves the earlier clients already changed.
            if (hasFavoriteClientIds)
            {
                foreach (string id in command.Request.FavoriteClientIds)
                {
                    if (!clientDictionary[id].IsFavorite)
                    {
                        await HandleAsync(new ClientCommand<ClientChangeIsFavoriteRequest>(new ClientIdentifier(command.Identifier.AccountId, id), new ClientChangeIsFavoriteRequest
                        {
                            IsFavorite = true
                        }), cancellationToken).ConfigureAwait(false);
                    }
                }
            }

            if (hasNotFavoriteClientIds)
            {
                foreach (string id in command.Request.NotFavoriteClientIds)
                {
                    if (clientDictionary[id].IsFavorite)
                    {
                        await HandleAsync(new ClientCommand<ClientChangeIsFavoriteRequest>(new ClientIdentifier(command.Identifier.AccountId, id), new ClientChangeIsFavoriteRequest
                        {
                            IsFavorite = false
                        }), cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the account's favorite order as the given list of client ids. A null list is
        /// passed straight to the repository, and a list with repeated ids is refused. The ids are
        /// not checked against existing clients here.
        /// </summary>
        public async Task HandleAsync(ClientCommand<ClientChangeFavoriteOrderRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            if (command.Request.ClientIds != null && command.Request.ClientIds.Count() != command.Request.ClientIds.Distinct().Count())
            {
                throw new ArgumentException("ClientIds must be unique");
            }

            await clientFavoriteOrderRepository.SaveAsync(command.Identifier.AccountId, command.Request.ClientIds, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Changes the email on every client linked to a remote user, across all of that user's
        /// accounts, and reports how many clients were updated and how many were skipped.
        /// </summary>
        public async Task<ClientUpdateEmailWithUserIdResponseModel> HandleAsync(ClientCommand<ClientUpdateEmailWithUserIdRequest> command, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(command.Request.UserId, nameof(command.Request.UserId));
            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            // The result starts as a new model. If the user has no remote-user record, it is
            // returned as is and no client is touched.
            ClientUpdateEmailWithUserIdResponseModel result = new ClientUpdateEmailWithUserIdResponseModel();
            RemoteUser.Models.RemoteUserModel remoteUser;
            try
            {
                ConfiguredTaskAwaitable<RemoteUser.Models.RemoteUserModel> getRemoteUserTask = remoteUserReader.HandleAsync(new RemoteUserGetByIdQuery()
                {
                    Id = command.Request.UserId
                }, cancellationToken).ConfigureAwait(false);
                remoteUser = await getRemoteUserTask;
            }
            catch (ObjectNotFoundException)
            {
                return result;
            }

            // Each linked account contributes only the one client recorded on its account entry.
            foreach (var account in remoteUser.Accounts)
            {
                ConfiguredTaskAwaitable<ClientModel> client1GetTask = clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = account.Id,
                    Id = account.ClientId
                }, cancellationToken).ConfigureAwait(false);
                ClientModel client1 = await client1GetTask;
                // A client that already has the new address, ignoring case, is counted as skipped
                // instead of updated.
                if (client1.ContactInfo.Email.ToLowerInvariant() == command.Request.Email.ToLowerInvariant())
                {
                    result.Skipped++;
                    continue;
                }

                // If any client in this account already uses the new address, the update is
                // skipped so that emails stay unique within the account. Only a not-found from
                // this lookup lets the loop go on to the update.
                try
                {
                    ConfiguredTaskAwaitable<ClientModel> client2GetTask = clientQueryHandler.HandleAsync(new ClientGetByEmailQuery
                    {
                        AccountId = account.Id,
                        Email = command.Request.Email
                    }, cancellationToken).ConfigureAwait(false);
                    await client2GetTask;
                    result.Skipped++;
                    continue;
                }
                catch (ObjectNotFoundException)
                {
                }

                // The client is loaded without an ETag, and ClientChangeEmailRequest changes only
                // the email, so the other contact details stay as stored.
                ConfiguredTaskAwaitable<AggregateWithMetadata<ClientAggregate>> clientTask = clientRepository.LoadAsync(new ClientIdentifier { AccountId = account.Id, Id = account.ClientId }, cancellationToken: cancellationToken).ConfigureAwait(false);
                AggregateWithMetadata<ClientAggregate> clientAggregateWithMetadata = await clientTask;
                clientAggregateWithMetadata.Aggregate.Apply(new ClientChangeEmailRequest { Email = command.Request.Email });

                // Each client is saved as soon as it is changed. An exception in a later account
                // therefore leaves earlier clients updated, and the counts are not returned.
                ConfiguredTaskAwaitable<ClientModel> updateTask = clientRepository.UpdateAsync(clientAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
                ClientModel updatedClient = await updateTask;
                result.Updated++;
            }

            return result;
        }

        /// <summary>
        /// Converts a stored image value object back into the model form that the change request
        /// expects, copying all six fields one to one; null maps to null.
        /// </summary>
        private ImageReferenceModel Map(ImageReferenceValueObject valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }

            return new ImageReferenceModel
            {
                Height = valueObject.Height,
                Width = valueObject.Width,
                Url = valueObject.Url,
                Length = valueObject.Length,
                Md5Hash = valueObject.Md5Hash,
                ContentType = valueObject.ContentType
            };
        }

        /// <summary>
        /// Chooses and sends the notification for a client that was just authorized. A child is
        /// resolved to its parent: every message goes to the adult's contact details and names the
        /// child only in its text. Share always sends a share invite. Otherwise, an adult with a
        /// remote user id gets a pending-scan notification and the client is returned unchanged,
        /// and an adult without one gets a scan invite. Both invite branches return the adult's
        /// model after marking the invite as sent.
        /// </summary>
        private async Task<ClientModel> SendAuthorizationNotificationToClientAsync(ClientModel client, ClientRemoteInvitationTypeEnum type = ClientRemoteInvitationTypeEnum.Scan)
        {

            ClientModel childClient = null;
            ClientModel adultClient;
            if (client.ParentId != null)
            {
                childClient = client;
                ConfiguredTaskAwaitable<ClientModel> adultClientGetByIdTask = clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = client.AccountId,
                    Id = client.ParentId
                }).ConfigureAwait(false);
                adultClient = await adultClientGetByIdTask;
            }
            else
            {
                adultClient = client;
            }

            // The account is needed for the customer's full name, which fills the wp-name
            // placeholder in every template used here.
            ConfiguredTaskAwaitable<AccountModel> accountGetByIdTask = accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = client.AccountId
            }).ConfigureAwait(false);
            AccountModel account = await accountGetByIdTask;

            if(type == ClientRemoteInvitationTypeEnum.Share)
            {
                return await SendRemoteShareInviteAsync(account, adultClient, childClient).ConfigureAwait(false);
            }

            // A remote user id on the adult means there is a user to notify, so the pending-scan
            // path is taken instead of a new invite.
            if (adultClient.RemoteClient?.UserId != null)
            {
                await SendRemotePendingScanAsync(account, adultClient, childClient).ConfigureAwait(false);
                return client;
            }

            return await SendRemoteScanInviteAsync(account, adultClient, childClient).ConfigureAwait(false);
        }

        /// <summary>
        /// Notifies an existing remote user that a scan is pending. When a child client is given,
        /// the child template is chosen and the child's full name is added as child-name.
        /// </summary>
        private async Task SendRemotePendingScanAsync(AccountModel account, ClientModel adultClient, ClientModel childClient)
        {
            string notificationTemplateId;
            Dictionary<string, string> placeholderDictionary = new Dictionary<string, string>
                {
                    { "wp-name", account.Customer.Name.GetFullName() },
                    { "client-first-name", adultClient.PersonInfo.Name.FirstName },
                };

            if (childClient == null)
            {
                notificationTemplateId = "remote-pending-scan";
            }
            else
            {
                notificationTemplateId = "remote-pending-child-scan";
                placeholderDictionary.Add("child-name", childClient.PersonInfo.Name.GetFullName());
            }

            // The notification goes through the user-notification handler to the adult's remote
            // user id, by email and by push. EmailOverride sends the email to the client's contact
            // address. No client record is updated on this path.
            var sendRemotePendingScanTask = userNotificationCommandHandler.HandleAsync(new UserNotificationCommand<UserNotificationCreateRequest>(new UserNotificationIdentifier
            {
                UserId = adultClient.RemoteClient.UserId
            },
            new UserNotificationCreateRequest
            {
                NotificationTemplateId = notificationTemplateId,
                EmailOverride = adultClient.ContactInfo.Email,
                ToName = adultClient.PersonInfo.Name.GetFullName(),
                SendEmail = true,
                SendPush = true,
                Language = "en",
                PlaceholderDictionary = placeholderDictionary
            })).ConfigureAwait(false);
            await sendRemotePendingScanTask;
        }
        /// <summary>
        /// Sends a share invitation email to the adult and then records it as sent. The invitation
        /// URL is fetched for the adult even when the invite concerns a child, and the invite is
        /// marked on the adult client, so the returned model is the adult's.
        /// </summary>
        private async Task<ClientModel> SendRemoteShareInviteAsync(AccountModel account, ClientModel adultClient, ClientModel childClient)
        {
            string notificationTemplateId;
            Dictionary<string, string> placeholderDictionary = new Dictionary<string, string>();
            placeholderDictionary.Add("wp-name", account.Customer.Name.GetFullName());
            placeholderDictionary.Add("client-first-name", adultClient.PersonInfo.Name.FirstName);

            if (childClient == null)
            {
                notificationTemplateId = "remote-share-invite";
            }
            else
            {
                notificationTemplateId = "remote-share-invite-for-child";
                placeholderDictionary.Add("child-name", childClient.PersonInfo.Name.GetFullName());
            }
            // Handle is called synchronously here, and its Url becomes the invitation-url
            // placeholder.
            string invitationUrl = clientQueryHandler.Handle(new ClientGetRemoteLinkInviteUrlQuery()
            {
                AccountId = adultClient.AccountId,
                Id = adultClient.Id,
                Type = ClientRemoteInvitationTypeEnum.Share
            }).Url;

            placeholderDictionary.Add("invitation-url", invitationUrl);

            await SendRemoteScanInviteEmailAsync(notificationTemplateId, placeholderDictionary, adultClient).ConfigureAwait(false);
            return await HandleAsync(new ClientCommand<ClientMarkInviteSentRemoteClientRequest>( new ClientIdentifier { AccountId = adultClient.AccountId,Id= adultClient.Id },new ClientMarkInviteSentRemoteClientRequest
            {
                Type = ClientRemoteInvitationTypeEnum.Share // this must match type in above LinkInviteUrl request
            })).ConfigureAwait(false);
        }


        /// <summary>
        /// Same flow as the share invite, but with the scan templates and the Scan invitation type.
        /// It is reached only when the adult has no remote user id.
        /// </summary>
        private async Task<ClientModel> SendRemoteScanInviteAsync(AccountModel account, ClientModel adultClient, ClientModel childClient)
        {
            string notificationTemplateId;
            Dictionary<string, string> placeholderDictionary = new Dictionary<string, string>();
            placeholderDictionary.Add("wp-name", account.Customer.Name.GetFullName());
            placeholderDictionary.Add("client-first-name", adultClient.PersonInfo.Name.FirstName);

            if (childClient == null)
            {
                notificationTemplateId = "remote-scan-invite";
            }
            else
            {
                notificationTemplateId = "remote-scan-invite-for-child";
                placeholderDictionary.Add("child-name", childClient.PersonInfo.Name.GetFullName());
            }
            string invitationUrl = clientQueryHandler.Handle(new ClientGetRemoteLinkInviteUrlQuery()
            {
                AccountId = adultClient.AccountId,
                Id = adultClient.Id,
                Type = ClientRemoteInvitationTypeEnum.Scan
            }).Url;

            placeholderDictionary.Add("invitation-url", invitationUrl);

            await SendRemoteScanInviteEmailAsync(notificationTemplateId, placeholderDictionary, adultClient).ConfigureAwait(false);
            return await HandleAsync(new ClientCommand<ClientMarkInviteSentRemoteClientRequest>( new ClientIdentifier { AccountId = adultClient.AccountId,Id= adultClient.Id },new ClientMarkInviteSentRemoteClientRequest
            {
                Type = ClientRemoteInvitationTypeEnum.Scan // this must match type in above LinkInviteUrl request
            })).ConfigureAwait(false);
        }

        /// <summary>
        /// Fills the named template with the placeholders for the email target in English and
        /// emails the result directly to the adult client. It uses the emailer instead of the
        /// user-notification handler, so it needs no user id.
        /// </summary>
        private async Task SendRemoteScanInviteEmailAsync(string notificationTemplateId, Dictionary<string, string> placeholderDictionary, ClientModel adultClient, CancellationToken cancellationToken = default)
        {
            ConfiguredTaskAwaitable<NotificationTemplatePopulatedModel> notificationTemplatePopulatedTask = notificationTemplateCommandHandler.HandleAsync(new NotificationTemplateCommand<NotificationTemplateCreatePopulatedRequest>(new NotificationTemplateIdentifier
            {
                Id = notificationTemplateId
            }, new NotificationTemplateCreatePopulatedRequest
            {
                PlaceholderDictionary = placeholderDictionary,
                ClearMissingPlaceHolders = true,
                Language = "en",
                Target = NotificationTemplate.Models.NotificationTargetEnum.Email,
                UseCache = true
            }), cancellationToken).ConfigureAwait(false);
            NotificationTemplatePopulatedModel notificationTemplatePopulated = await notificationTemplatePopulatedTask;

            // The message goes to the adult's contact email and full name, with the subject and
            // body taken from the populated template.
            ConfiguredTaskAwaitable sendTask = emailer.SendAsync(new EmailSendRequestModel
            {
                To = new List<EmailWithNameModel>
                {
                    new EmailWithNameModel
                    {
                        Email = adultClient.ContactInfo.Email,
                        Name = adultClient.PersonInfo.Name.GetFullName(),
                    }
                },
                Subject = notificationTemplatePopulated.Subject,
                Body = notificationTemplatePopulated.Body
            }, cancellationToken).ConfigureAwait(false);
            await sendTask;
        }


        /// <summary>
        /// Throws ClientEmailAlreadyExistsInAccountException when a client in the given account
        /// already has this email. The test is whether the lookup succeeds: a not-found result is
        /// the success case and is swallowed by the catch below, while a found client reaches the
        /// throw. Every caller in this class normalizes the email before calling this.
        /// </summary>
        private async Task ValidateUniqueEmailAsync(string accountId, string email, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(email, nameof(email));
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            try
            {
                ConfiguredTaskAwaitable<ClientModel> clientGetTask = clientQueryHandler.HandleAsync(new ClientGetByEmailQuery
                {
                    AccountId = accountId,
                    Email = email
                }, cancellationToken).ConfigureAwait(false);
                await clientGetTask;

                throw new ClientEmailAlreadyExistsInAccountException($"Client with email {email} in account {accountId} already exist.");
            }
            catch (ObjectNotFoundException)
            {
            }
        }
    }
}
