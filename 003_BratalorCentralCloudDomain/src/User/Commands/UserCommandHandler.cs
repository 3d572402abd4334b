/*
 * Handles user commands. Each HandleAsync overload takes a typed UserCommand. Most overloads load
 * the user aggregate by identifier, apply one or more change requests to it, and save it with
 * UpdateAsync, returning the resulting UserModel. The create overloads build a new aggregate and
 * insert it together with the password. Login goes to the login handler, and token building goes
 * to the token manager. An email change also compares the linked customer's email and asks the
 * customer handler to refresh it when the normalized addresses differ.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Aggregate;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Infrastructure;
using Bratalor.Central.Cloud.Domain.User.Models;

namespace Bratalor.Central.Cloud.Domain.User.Commands
{
    public class UserCommandHandler : IUserCommandHandler
    {
        public UserCommandHandler(
            IAuth0TokenManager auth0TokenManager,
            IAdministratorReader administratorReader,
            IUserRepository userRepository,
            IUserLoginHandler userLoginHandler,
            IUserSettings userSettings,
            IUserImageRepository userImageRepository,
            ICustomerCommandHandler customerCommandHandler,
            ICustomerQueryHandler customerQueryHandler)
        {
            this.auth0TokenManager = auth0TokenManager;
            this.administratorReader = administratorReader;
            this.userRepository = userRepository;
            this.userLoginHandler = userLoginHandler;
            this.userSettings = userSettings;
            this.userImageRepository = userImageRepository;
            this.customerCommandHandler = customerCommandHandler;
            this.customerQueryHandler = customerQueryHandler;
        }

        public async Task<UserLoginResponseModel> HandleAsync(UserCommand<UserLoginRequest> command, CancellationToken cancellationToken = default)
        {
            // Stops before delegating if cancellation was already requested, so a cancelled call
            // never reaches the login handler.
            cancellationToken.ThrowIfCancellationRequested();

            return await this.userLoginHandler
                .HandleAsync(command.Request, cancellationToken)
                .ConfigureAwait(false);
        }

        public Task<string> HandleAsync(UserCommand<UserCreateTokenRequest> command, CancellationToken cancellationToken = default)
        {
            // Role names are parsed case-insensitively, so "centraladministrator" maps to
            // CentralUserRoleEnum.CentralAdministrator. A name that matches no enum member makes
            // Enum.Parse throw, and the token is not built. A missing Roles list is treated as an
            // empty one.
            var roles = command.Request.Roles?.Select(x => (CentralUserRoleEnum)System.Enum.Parse(typeof(CentralUserRoleEnum), x, true)).ToList() ??
                        new List<CentralUserRoleEnum>();

            // With InvertRoles set, the token gets every enum role that was not requested, so an
            // empty request yields all roles. Without it, the parsed roles are written back in
            // their enum spelling, so mixed-case input comes out with canonical names.
            var rolesList = command.Request.InvertRoles
                ? Inverted(roles).Select(e => e.ToString()).ToList()
                : roles?.Select(e => e.ToString()).ToList();
            rolesList = rolesList ?? new List<string>();
            // UseNullForUserId builds a token that carries no user id instead of the command's
            // identifier.
            var userId = command.Request.UseNullForUserId ? null : command.Identifier.Id;
            // Token building is synchronous, so its result is wrapped in an already completed
            // task.
            return Task.FromResult(this.auth0TokenManager.BuildToken(rolesList, userId, command.Request.ExpirationDate));
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserUpdateRolesRequest> command, CancellationToken cancellationToken = default)
        {
            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken)
                .ConfigureAwait(false);
            // The roles come from the user's non-archived administrator records, not from the
            // request. The value is null when the user has no such record.
            var oldRoles = await GetUserRolesAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
            var request = new UserReplaceRoleSubsetRequest
            {
                Roles = oldRoles,
                RoleSubset = GetUserRoles()
            };
            aggregateWithMetadata.Aggregate.Apply(request);
            return await this.userRepository
                .UpdateAsync(aggregateWithMetadata, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserChangePasswordRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException("Request");
            }

            // The password is validated before the user is loaded, so an invalid password throws
            // without any repository call.
            PasswordValidator.Validate(command.Request.Password);

            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken)
                .ConfigureAwait(false);

            // The password goes to the repository alongside the aggregate instead of being applied
            // to it as a request.
            return await this.userRepository
                .UpdateAsync(aggregateWithMetadata, command.Request.Password, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserChangeEmailRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // The normalized email is written back into the request before Apply, so the aggregate
            // stores the normalized form.
            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));
            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            var result = await this.userRepository
                .UpdateAsync(aggregateWithMetadata, cancellationToken)
                .ConfigureAwait(false);

            // The customer sync runs only after the user update has been saved. An exception
            // thrown here reaches the caller even though the new email is already persisted.
            await UpdateCustomerEmailIfNeededAsync(result).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Looks up the customer linked to the user and, when its email no longer matches the
        /// user's, sends the customer handler a refresh command for that customer.
        /// </summary>
        private async Task UpdateCustomerEmailIfNeededAsync(UserModel user)
        {
            CustomerModel customer;
            try
            {
                // The query handler signals a user without a customer by throwing
                // ObjectNotFoundException, and the catch below turns that into a silent return.
                customer = await this.customerQueryHandler.HandleAsync(new CustomerGetByUserIdQuery
                {
                    UserId = user.Id
                }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // does not have a cutomer, so skip this further refresh
                return;
            }

            // Both sides are normalized before comparing, so differences that Normalize removes do
            // not trigger a refresh. The user's email on the returned model is overwritten with
            // its normalized value.
            customer.Email = EmailValidator.Normalize(customer.Email);
            
            user.Email = EmailValidator.Normalize(user.Email);
            
            if (customer.Email != user.Email)
            {
                // The refresh request carries no fields; the customer is selected only by its id.
                await this.customerCommandHandler.HandleAsync(new CustomerCommand<CustomerRefreshUserEmailRequest>(
                    new CustomerIdentifier(customer.Id),
                    new CustomerRefreshUserEmailRequest
                    {
                    })).ConfigureAwait(false);
            }
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // Unlike the extended overload, this one does no null checks. The request and its
            // password go straight into the new aggregate and the insert.
            var userAggregate = new UserAggregate(command.Request);
            return await this.userRepository
                .InsertAsync(userAggregate, command.Request.Password, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserCreateExtendedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // The extended request wraps a plain create request, and both levels must be present.
            if (command.Request.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request.Request));
            }

            var userAggregate = new UserAggregate(command.Request.Request);

            // Contact info is optional. When it is given, name and phone are applied to the new
            // aggregate before the single insert, so the stored user already contains them.
            if (command.Request.ContactInfo != null)
            {
                userAggregate.Apply(new UserChangeNameRequest()
                {
                    GivenName = command.Request.ContactInfo.GivenName,
                    FamilyName = command.Request.ContactInfo.FamilyName,
                });

                userAggregate.Apply(new UserChangePhoneRequest()
                {
                    Phone = command.Request.ContactInfo.Phone
                });
            }

            return await this.userRepository
                .InsertAsync(userAggregate, command.Request.Request.Password, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the name of every CentralUserRoleEnum member, sorted with the default string
        /// comparer.
        /// </summary>
        private static IEnumerable<string> GetUserRoles()
        {
            return System.Enum.GetValues(typeof(CentralUserRoleEnum))
                .Cast<CentralUserRoleEnum>()
                .Select(r => r.ToString())
                .OrderBy(r => r)
                .ToList();
        }

        /// <summary>
        /// Builds the user's roles from their non-archived administrator records. Any record adds
        /// CentralAdministrator, and each role listed on each record is added as its string form.
        /// The HashSet removes duplicates: records with roles [X] and [X, Y] give
        /// CentralAdministrator, X and Y, sorted.
        /// </summary>
        private async Task<IEnumerable<string>> GetUserRolesAsync(string userId, CancellationToken cancellationToken = default)
        {
            var rolesHashset = new HashSet<string>();

            var administrators = await this.administratorReader.HandleAsync(new AdministratorGetAllQuery
            {
                UserId = userId,
                Archived = false
            }, cancellationToken).ConfigureAwait(false);

            if (administrators.Items != null && administrators.Items.Any())
            {
                rolesHashset.Add(CentralUserRoleEnum.CentralAdministrator.ToString());

                foreach (var admin in administrators.Items)
                {
                    if (admin.Roles != null && admin.Roles.Any())
                    {
                        foreach (var adminRoles in admin.Roles)
                        {
                            rolesHashset.Add(adminRoles.ToString());
                        }
                    }
                }
            }

            // With no administrator records the result is null, not an empty list.
            if (rolesHashset.Count == 0)
            {
                return null;
            }

            return rolesHashset.ToList().OrderBy(r => r).ToList();
        }

        /// <summary>
        /// Returns the complement of the given roles within CentralUserRoleEnum. If the enum holds
        /// A, B and C, the input [B] gives A and C. A null or empty input gives all values.
        /// </summary>
        private static IEnumerable<CentralUserRoleEnum> Inverted(IEnumerable<CentralUserRoleEnum> roles)
        {
            var allRoles = System.Enum.GetValues(typeof(CentralUserRoleEnum)).Cast<CentralUserRoleEnum>().ToList(); // get all possible values
            if (roles == null || !roles.Any())
            {
                return allRoles;
            }
            // Except also drops duplicates, so each role appears at most once.
            return allRoles.Except(roles);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserChangePinRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken)
                .ConfigureAwait(false);
            // The request's PIN is sent to the aggregate together with the salt from the user
            // settings. The PIN value itself is not checked here.
            aggregateWithMetadata.Aggregate.Apply(new UserChangePinWithSaltRequest()
            {
                Pin = command.Request.Pin,
                Salt = this.userSettings.PinHasherSalt
            });

            return await this.userRepository
                .UpdateAsync(aggregateWithMetadata, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserChangeNameRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.userRepository
                .UpdateAsync(aggregateWithMetadata, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserChangeContactInfoRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(new UserIdentifier(command.Identifier.Id), cancellationToken)
                .ConfigureAwait(false);

            // A contact info change is split into a name request and a phone request on the same
            // loaded aggregate. Both are saved by the one update below.
            aggregateWithMetadata.Aggregate.Apply(new UserChangeNameRequest()
            {
                GivenName = command.Request.GivenName,
                FamilyName = command.Request.FamilyName
            });

            aggregateWithMetadata.Aggregate.Apply(new UserChangePhoneRequest()
            {
                Phone = command.Request.Phone
            });


            return await this.userRepository
                .UpdateAsync(aggregateWithMetadata, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserUploadPictureFromUserRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // The limit is inclusive: a file of exactly 6,000,000 bytes is accepted, and one more
            // byte is rejected.
            if (command.Request.File.Length > 6000000)
            {
                throw new System.ArgumentException("File cannot be larger than 6,000,000 bytes");
            }

            // The image is stored first, and the URL returned by the image repository is what gets
            // recorded on the user.
            var url = await this.userImageRepository
                .InsertAsync(command.Request.File, cancellationToken)
                .ConfigureAwait(false);

            var request = new UserChangePictureFromUserWithUrlRequest
            {
                PictureFromUser = url
            };

            // Here the command's identifier is passed as is, while the other overloads build a new
            // UserIdentifier from its Id.
            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(request);

            return await this.userRepository
                .UpdateAsync(aggregateWithMetadata, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<UserModel> HandleAsync(UserCommand<UserRemovePictureFromUserRequest> command, CancellationToken cancellationToken = default)
        {
            // Removal reuses the URL request type with a null URL. This clears the user's picture
            // reference; the image repository is not called.
            var request = new UserChangePictureFromUserWithUrlRequest
            {
                PictureFromUser = null
            };

            var aggregateWithMetadata = await this.userRepository
                .LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(request);

            return await this.userRepository
                .UpdateAsync(aggregateWithMetadata, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Dependencies injected through the constructor. They are assigned once there and are
        /// read-only afterward.
        /// </summary>
        private readonly IAuth0TokenManager auth0TokenManager;
        private readonly IAdministratorReader administratorReader;
        private readonly IUserRepository userRepository;
        private readonly IUserLoginHandler userLoginHandler;
        private readonly IUserSettings userSettings;
        private readonly IUserImageRepository userImageRepository;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly ICustomerQueryHandler customerQueryHandler;
    }
}
