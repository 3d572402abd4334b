/*
 * Handles user commands: login, token building, password and email changes, role updates and user
 * creation, each as a HandleAsync overload for its own request type. Writes load an aggregate from
 * the user repository, apply the request to it and save it back. Role updates derive the user's
 * roles from administrator, associate and account records. An email change also walks every
 * account linked to the user, changing the email on its master client and then copying that
 * client's details back onto the account.
 */
namespace Bratalor.Insights.Cloud.Domain.User.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Insights.Cloud.Domain.Account.Commands;
    using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Account.Models;
    using Bratalor.Insights.Cloud.Domain.Account.Queries;
    using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Administrator.Models;
    using Bratalor.Insights.Cloud.Domain.Administrator.Queries;
    using Bratalor.Insights.Cloud.Domain.Associate.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Associate.Models;
    using Bratalor.Insights.Cloud.Domain.Associate.Queries;
    using Bratalor.Insights.Cloud.Domain.Client.Commands;
    using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Client.Models;
    using Bratalor.Insights.Cloud.Domain.Common.Validators;
    using Bratalor.Insights.Cloud.Domain.User.Commands.Request;
    using UserCreateTokenRequest = Bratalor.Insights.Cloud.Domain.User.Commands.Request.UserCreateTokenRequest;
    using Bratalor.Insights.Cloud.Domain.User.Models;

    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;
    using ZettaVision.CloudCore.Domain.User.Aggregate;
    using ZettaVision.CloudCore.Domain.User.Commands;
    using ZettaVision.CloudCore.Domain.User.Commands.Requests;
    using ZettaVision.CloudCore.Domain.User.Infrastructure;
    using ZettaVision.CloudCore.Domain.User.Models;

    /// <summary>
    /// Each overload checks or reshapes its request and then hands the work to the injected
    /// repositories, readers, login handler or token manager; beyond these readonly collaborators
    /// the class holds no state.
    /// </summary>
    public class UserCommandHandler : IUserCommandHandler
    {
        /// <summary>
        /// Builds the token string from roles, user id and expiry.
        /// </summary>
        private readonly ZettaVision.CloudCore.Domain.Infrastructure.IAuth0TokenManager auth0TokenManager;
        private readonly IAdministratorReader administratorReader;
        private readonly IUserRepository userRepository;
        /// <summary>
        /// Performs the actual login; the login overload only forwards to it.
        /// </summary>
        private readonly ZettaVision.CloudCore.Domain.User.Infrastructure.IUserLoginHandler userLoginHandler;
        /// <summary>
        /// Pages through accounts by user id, both to list a user's accounts and to test whether
        /// any exist.
        /// </summary>
        private readonly IAccountReader accountReader;
        private readonly IAccountRepository accountRepository;
        private readonly IClientRepository clientRepository;
        private readonly IAssociateReader associateReader;

        public UserCommandHandler(
            ZettaVision.CloudCore.Domain.Infrastructure.IAuth0TokenManager auth0TokenManager,
            IAdministratorReader administratorReader,
            IUserRepository userRepository,
            ZettaVision.CloudCore.Domain.User.Infrastructure.IUserLoginHandler userLoginHandler,
            IAccountReader accountReader,
            IAccountRepository accountRepository,
            IClientRepository clientRepository,
            IAssociateReader associateReader)
        {
            this.auth0TokenManager = auth0TokenManager;
            this.administratorReader = administratorReader;
            this.userRepository = userRepository;
            this.userLoginHandler = userLoginHandler;
            this.accountReader = accountReader;
            this.accountRepository = accountRepository;
            this.clientRepository = clientRepository;
            this.associateReader = associateReader;
        }

        /// <summary>
        /// Stops before delegating if cancellation was already requested, so no login attempt
        /// starts for a cancelled call.
        /// </summary>
        public async Task<UserLoginResponseModel> HandleAsync(UserCommand<ZettaVision.CloudCore.Domain.User.Commands.Requests.UserLoginRequest> command, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            return await this.userLoginHandler.HandleAsync(command.Request, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the token synchronously and wraps it in a completed task. With InvertRoles set,
        /// the token gets every role not in the request's list; otherwise it gets the listed roles
        /// as names. A null role list yields an empty list, and UseNullForUserId leaves the token
        /// without the command's user id.
        /// </summary>
        public Task<string> HandleAsync(UserCommand<UserCreateTokenRequest> command, CancellationToken cancellationToken = default)
        {
            List<string> roles;
            if (command.Request.InvertRoles)
            {
                roles = Inverted(command.Request.Roles).Select(e => e.ToString()).ToList();
            }
            else
            {
                roles = command.Request.Roles?.Select(e => e.ToString()).ToList();
            }

            roles = roles ?? new List<string>();
            var userId = command.Request.UseNullForUserId ? null : command.Identifier.Id;

            return Task.FromResult(this.auth0TokenManager.BuildToken(roles, userId, command.Request.ExpirationDate));
        }

        /// <summary>
        /// Recomputes the user's roles from their current administrator, associate and account
        /// records rather than taking roles from the request. The load carries the caller's ETag.
        /// The aggregate then receives those roles together with the full sorted list of Insights
        /// role names as the subset being replaced, and is saved.
        /// </summary>
        public async Task<UserModel> HandleAsync(UserCommand<UserUpdateRolesRequest> command, CancellationToken cancellationToken = default)
        {
            var aggregrateWithMetadata = await this.userRepository.LoadAsync(new UserIdentifier(command.Identifier.Id) { ETag = command.Identifier.ETag }, cancellationToken).ConfigureAwait(false);
            // May be null when no record grants any role.
            var userRoles = await this.GetUserRolesAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

            var userUpdateRolesRequest = new UserReplaceRoleSubsetRequest
                                             {
                                                 Roles = userRoles,
                                                 RoleSubset = GetUserRoles(),
                                             };

            aggregrateWithMetadata.Aggregate.Apply(userUpdateRolesRequest);

            return await this.userRepository.UpdateAsync(aggregrateWithMetadata, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks the request and the password rules before loading anything, so a missing or
        /// rejected password fails without touching the repository. The password goes to
        /// UpdateAsync alongside the aggregate instead of being applied to it.
        /// </summary>
        public async Task<UserModel> HandleAsync(UserCommand<ZettaVision.CloudCore.Domain.User.Commands.Requests.UserChangePasswordRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            PasswordValidator.Validate(command.Request.Password);

            var aggregrateWithMetadata = await this.userRepository.LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            return await this.userRepository.UpdateAsync(aggregrateWithMetadata, command.Request.Password, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Normalizes the email and writes it back into the request before Apply, so the aggregate
        /// stores the normalized form. The user is saved first and the accounts' master clients are
        /// updated afterwards, so an exception while updating clients leaves the new email already
        /// saved on the user.
        /// </summary>
        public async Task<UserModel> HandleAsync(UserCommand<UserChangeEmailRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            var aclAggregrateWithMetadata = await this.userRepository.LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            aclAggregrateWithMetadata.Aggregate.Apply(command.Request);

            var user = await this.userRepository.UpdateAsync(aclAggregrateWithMetadata, cancellationToken).ConfigureAwait(false);

            await this.UpdateMasterClientEmailAsync(user, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            return user;
        }

        /// <summary>
        /// Collects every account for the user by requesting pages of 100 and following
        /// continuation tokens until one comes back null. Pages with no items are skipped but do
        /// not end the loop. An empty or null user id fails validation before any query runs.
        /// </summary>
        private async Task<IEnumerable<AccountModel>> GetAllMatchingAccountsAsync(string userId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(userId, nameof(userId));

            var accounts = new List<AccountModel>();
            string continuationToken = null;

            do
            {
                var pagedResult = await this.accountReader.HandleAsync(
                    new AccountGetAllQuery
                    {
                        UserId = userId,
                        PageParameters = new PageParametersModel
                                             {
                                                 ContinuationToken = continuationToken,
                                                 MaxItemCount = 100,
                                             },
                    },
                    cancellationToken).ConfigureAwait(false);

                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    accounts.AddRange(pagedResult.Items);
                }

                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResult.ContinuationToken;
            }
            while (true);

            return accounts;
        }

        /// <summary>
        /// For each account the user belongs to, sets the email on the account's master client,
        /// which is loaded under the account id with client id "1", then refreshes the account's
        /// copy of the master client info. Returns without changes when the user has no accounts.
        /// </summary>
        private async Task UpdateMasterClientEmailAsync(UserModel user, string createdByUserId, CancellationToken cancellationToken = default)
        {
            var contactAccounts = await this.GetAllMatchingAccountsAsync(user.Id, cancellationToken).ConfigureAwait(false);

            if (contactAccounts == null || !contactAccounts.Any())
            {
                return;
            }

            foreach (var contactAccount in contactAccounts)
            {
                // Uses the email as saved on the user, normalized again the same way the request
                // was.
                var email = EmailValidator.NormalizeAndValidate(user.Email, nameof(user.Email));

                var aggregateWithMetadata = await this.clientRepository.LoadAsync(new ClientIdentifier(contactAccount.Id, "1"), cancellationToken).ConfigureAwait(false);

                var request = new ClientChangeMasterEmailRequest
                {
                    Email = email,
                };
                aggregateWithMetadata.Aggregate.Apply(request);
                // createdByUserId is passed as the acting user for both the client update and the
                // account update.
                var client = await this.clientRepository.UpdateAsync(aggregateWithMetadata, request, createdByUserId, cancellationToken).ConfigureAwait(false);

                // update the account data
                await this.UpdateAccountMasterClientAsync(client, createdByUserId, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Copies the master client's contact, person and image data onto its account. Name is the
        /// short form of the person's name, or null when person info or name is missing. Any client
        /// whose id is not "1" is rejected, since only that client is treated as the master.
        /// </summary>
        private async Task<AccountModel> UpdateAccountMasterClientAsync(ClientModel masterClient, string userId, CancellationToken cancellationToken = default)
        {
            if (masterClient.Id != "1")
            {
                throw new InvalidOperationException("Master Client must have the id of 1");
            }

            var aclAggregrateWithMetadata = await this.accountRepository.LoadAsync(new AccountIdentifier(masterClient.AccountId), cancellationToken).ConfigureAwait(false);
            var request = new AccountChangeMasterClientInfoRequest
            {
                MasterClientInfo = new AccountMasterClientInfoModel
                {
                    ContactInfo = masterClient.ContactInfo,
                    PersonInfo = masterClient.PersonInfo,
                    Name = masterClient.PersonInfo?.Name?.ToShort(),
                    Image = masterClient.Image,
                },
            };

            aclAggregrateWithMetadata.Aggregate.Apply(request);

            return await this.accountRepository.UpdateAsync(aclAggregrateWithMetadata, request, userId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds a new aggregate from the request and inserts it, handing the password to the
        /// repository separately from the aggregate.
        /// </summary>
        public async Task<UserModel> HandleAsync(UserCommand<ZettaVision.CloudCore.Domain.User.Commands.Requests.UserCreateRequest> command, CancellationToken cancellationToken = default)
        {
            var userAggregate = new UserAggregate(command.Request);

            return await this.userRepository.InsertAsync(userAggregate, command.Request.Password, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Lists every InsightsUserRoleEnum name, sorted alphabetically; this is the subset of
        /// roles that the role update replaces.
        /// </summary>
        private static IEnumerable<string> GetUserRoles()
        {
            return Enum.GetValues(typeof(InsightsUserRoleEnum))
                .Cast<InsightsUserRoleEnum>().Select(r => r.ToString()).OrderBy(r => r).ToList();
        }

        /// <summary>
        /// Builds the user's role names from three sources. Any non-archived administrator record
        /// adds InsightsAdministrator plus that record's own roles, any non-archived associate
        /// record adds InsightsAssociateUser, and any account adds InsightsAccountUser. The hash
        /// set drops duplicates. For example, one administrator record with role R plus one account
        /// gives InsightsAccountUser, InsightsAdministrator and R, sorted. Returns null, not an
        /// empty list, when no source grants a role.
        /// </summary>
        private async Task<IEnumerable<string>> GetUserRolesAsync(string userId, CancellationToken cancellationToken = default)
        {
            var rolesHashset = new HashSet<string>();

            // Administrator Role
            var administratorResult = await this.administratorReader.HandleAsync(new AdministratorGetAllQuery { UserId = userId, Archived = false }, cancellationToken).ConfigureAwait(false);

            if (administratorResult.Items != null && administratorResult.Items.Any())
            {
                rolesHashset.Add(InsightsUserRoleEnum.InsightsAdministrator.ToString());

                foreach (var administrator in administratorResult.Items)
                {
                    if (administrator.Roles != null && administrator.Roles.Any())
                    {
                        foreach (var role in administrator.Roles)
                        {
                            rolesHashset.Add(role.ToString());
                        }
                    }
                }
            }

            // Associate User Role
            var associateResult = await this.associateReader.HandleAsync(new AssociateGetAllQuery { UserId = userId, Archived = false }, cancellationToken).ConfigureAwait(false);

            if (associateResult.Items != null && associateResult.Items.Any())
            {
                rolesHashset.Add(InsightsUserRoleEnum.InsightsAssociateUser.ToString());
            }

            // Account User Role
            if (await this.HasHealthProfessionalAccountAsync(userId, cancellationToken).ConfigureAwait(false))
            {
                rolesHashset.Add(InsightsUserRoleEnum.InsightsAccountUser.ToString());
            }

            if (rolesHashset.Count == 0)
            {
                return null;
            }

            return rolesHashset.ToList().OrderBy(r => r).ToList();
        }

        /// <summary>
        /// Answers whether the user has at least one account, asking for one item per page and
        /// returning true on the first page that has one. It keeps following continuation tokens
        /// past empty pages and returns false only when a page arrives with no items and no token.
        /// </summary>
        private async Task<bool> HasHealthProfessionalAccountAsync(string userId, CancellationToken cancellationToken = default)
        {
            var query = new AccountGetAllQuery
            {
                PageParameters = new PageParametersModel
                {
                    MaxItemCount = 1,
                },
                UserId = userId,
            };

            string continuationToken = null;

            do
            {
                // The same query object is reused, so only the token changes between pages.
                query.PageParameters.ContinuationToken = continuationToken;

                var pagedResult = await this.accountReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    return true;
                }

                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResult.ContinuationToken;
            }
            while (true);

            return false;
        }

        /// <summary>
        /// Returns the roles not in the given list; a null or empty list returns every role. For
        /// example, with roles A, B and C and the list {B}, the result is A and C.
        /// </summary>
        private static IEnumerable<InsightsUserRoleEnum> Inverted(IEnumerable<InsightsUserRoleEnum> roles)
        {
            var userRoles = Enum.GetValues(typeof(InsightsUserRoleEnum))
                .Cast<InsightsUserRoleEnum>().ToList();

            if (roles == null || !roles.Any())
            {
                return userRoles;
            }

            var supersetRoles = userRoles.Except(roles);

            return supersetRoles;
        }
    }
}
