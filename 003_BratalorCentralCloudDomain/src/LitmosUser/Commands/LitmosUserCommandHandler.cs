/*
 * Makes sure a platform user has a matching Litmos account and is on the right Litmos teams. It
 * first classifies the user as a Pro and/or Compass customer from customer metadata, or from
 * ProClinic employee records when no customer exists, and rejects users who are neither. It then
 * finds the Litmos user, first by the normalized username and then by the raw id. If none is found
 * it creates one, otherwise it pushes changed name or email fields. Finally it adds the account to
 * each applicable team and maps the result with the platform user id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.LitmosUser.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Litmos.Domain.Team;
using Bratalor.Litmos.Domain.Team.Commands;
using Bratalor.Litmos.Domain.Team.Commands.Requests;
using Bratalor.Litmos.Domain.User;
using Bratalor.Litmos.Domain.User.Commands;
using Bratalor.Litmos.Domain.User.Commands.Requests;
using Bratalor.Litmos.Domain.User.Models;
using Bratalor.Litmos.Domain.User.Queries;
using CoreUserGetByIdQuery = ZettaVision.CloudCore.Domain.User.Queries.UserGetByIdQuery;
using CoreUserModel = ZettaVision.CloudCore.Domain.User.Models.UserModel;

namespace Bratalor.Central.Cloud.Domain.LitmosUser.Commands
{
    public class LitmosUserCommandHandler : ILitmosUserCommandHandler
    {
        private readonly IUserWebClient userWebClient;
        private readonly ITeamWebClient teamWebClient;
        private readonly ICustomerQueryHandler customerQueryHandler;
        private readonly ILitmosConfiguration litmosConfiguration;
        private readonly IProClinicEmployeeQueryHandler proClinicEmployeeQueryHandler;
        private readonly IUserQueryHandler userQueryHandler;

        public LitmosUserCommandHandler(
            IUserWebClient userWebClient,
            ITeamWebClient teamWebClient,
            ICustomerQueryHandler customerQueryHandler,
            ILitmosConfiguration litmosConfiguration,
            IProClinicEmployeeQueryHandler proClinicEmployeeQueryHandler,
            IUserQueryHandler userQueryHandler)
        {
            this.userWebClient = userWebClient;
            this.teamWebClient = teamWebClient;
            this.customerQueryHandler = customerQueryHandler;
            this.litmosConfiguration = litmosConfiguration;
            this.proClinicEmployeeQueryHandler = proClinicEmployeeQueryHandler;
            this.userQueryHandler = userQueryHandler;
        }

        /// <summary>
        /// The identifier's Id is the platform user id; the request body carries no data.
        /// </summary>
        public async Task<Models.LitmosUserModel> HandleAsync(LitmosUserCommand<ListmosUserAddOrUpdateRequest> command, CancellationToken cancellationToken = default)
        {
            CustomerWithMetadataModel customer = null;
            bool isProCustomer = false;
            bool isCompassCustomer = false;

            // Only a missing customer leads to the employee check. Any other exception from the
            // lookup propagates.
            try
            {
                customer = await this.customerQueryHandler.HandleAsync(new CustomerGetByUserIdWithMetadataQuery
                {
                    UserId = command.Identifier.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // This lookup does not receive the cancellation token.
                var proEmployeeModels = await this.proClinicEmployeeQueryHandler.HandleAsync(new ProClinicEmployeeGetAllByUserIdQuery
                {
                    UserId = command.Identifier.Id
                }).ConfigureAwait(false);

                // A user with any ProClinic employee record counts as Pro even though there is no
                // customer record.
                if (proEmployeeModels.Any())
                {
                    isProCustomer = true;
                }
            }

            if (customer != null)
            {
                isCompassCustomer = !string.IsNullOrEmpty(customer.Metadata?.CompassAccountId);
                // For a found customer, both flags come only from metadata. A customer whose
                // ProClinicId is empty is not Pro, even if employee records exist, because the
                // employee check runs only when the customer is not found.
                isProCustomer = !string.IsNullOrEmpty(customer.Metadata?.ProClinicId);
            }

            // The exception is tagged with "Error" = "LitmosUserNotProOrCompassCustomer" so
            // callers can tell this case apart.
            if (!isCompassCustomer && !isProCustomer)
            {
                throw new InvalidOperationException("Cannot add or update the Litmos User if the customer does not have ProClinicId or CompassAccountId.").AddToData("Error", "LitmosUserNotProOrCompassCustomer");
            }

            // The lookup is done before the core user is loaded, and it returns null only when
            // neither username form exists in Litmos.
            UserModel litmosUser = await this.GetLitmosUserAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

            var user = await this.userQueryHandler.HandleAsync(new CoreUserGetByIdQuery
            {
                Id = command.Identifier.Id
            }).ConfigureAwait(false);

            // customer may be null here on the employee path. Both helpers fall back to the core
            // user's data in that case.
            if (litmosUser == null)
            {
                litmosUser = await this.AddLitmosUserAsync(user, customer, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                litmosUser = await this.UpdateLitmosUserIfRequiredAsync(litmosUser, user, customer, cancellationToken).ConfigureAwait(false);
            }

            // Pro and Compass are checked separately, so a user with both ids is added to both
            // configured teams.
            if (isProCustomer)
            {
                await this.AddLitmosUserToTeamAsync(litmosUser.Id, this.litmosConfiguration.ProTeamId, cancellationToken).ConfigureAwait(false);
            }

            if (isCompassCustomer)
            {
                await this.AddLitmosUserToTeamAsync(litmosUser.Id, this.litmosConfiguration.CompassTeamId, cancellationToken).ConfigureAwait(false);
            }

            // Combines the Litmos record with the platform user id for the returned model.
            return LitmosUserMapper.MapToLitmosUser(litmosUser, command.Identifier.Id);
        }

        /// <summary>
        /// Adds by the Litmos account id, not the platform user id.
        /// </summary>
        private Task AddLitmosUserToTeamAsync(string userId, string teamId, CancellationToken cancellationToken)
        {
            return this.teamWebClient.HandleAsync(new TeamCommand<TeamAddUserRequest>(new TeamIdentifier(teamId), new TeamAddUserRequest() { Id = userId }), cancellationToken);
        }

        /// <summary>
        /// Sends an update only when a tracked field differs and otherwise returns the given record
        /// without any remote call. With a customer, first name, last name and email are compared
        /// against the customer. Without one, only email is compared against the core user.
        /// </summary>
        private async Task<UserModel> UpdateLitmosUserIfRequiredAsync(UserModel litmosUser, CoreUserModel user, CustomerWithMetadataModel customerWithMetadata, CancellationToken cancellationToken)
        {
            bool updateLitmosUser = false;
            var firstName = litmosUser.FirstName;
            var lastName = litmosUser.LastName;
            var email = litmosUser.Email;

            if (customerWithMetadata != null)
            {
                if (customerWithMetadata.Customer.Name.FirstName != litmosUser.FirstName)
                {
                    firstName = customerWithMetadata.Customer.Name.FirstName;
                    updateLitmosUser = true;
                }

                if (customerWithMetadata.Customer.Name.LastName != litmosUser.LastName)
                {
                    lastName = customerWithMetadata.Customer.Name.LastName;
                    updateLitmosUser = true;
                }

                if (customerWithMetadata.Customer.Email != litmosUser.Email)
                {
                    email = customerWithMetadata.Customer.Email;
                    updateLitmosUser = true;
                }
            }
            else
            {
                if (user.Email != litmosUser.Email)
                {
                    email = user.Email;
                    updateLitmosUser = true;
                }
            }

            // When nothing differs the username is also left as it is, even if it still holds the
            // raw id.
            if (!updateLitmosUser)
            {
                return litmosUser;
            }

            // The update copies every other field from the existing record so they are kept as
            // they were. It also normalizes UserName, so an account found under the raw id is
            // renamed to the '|'-free form. No cancellation token is passed.
            await this.userWebClient.HandleAsync(new UserCommand<UserUpdateRequest>(new UserIdentifier(litmosUser.Id), new UserUpdateRequest
            {
                Email = email,
                FirstName = firstName,
                LastName = lastName,
                UserName = NormalizeUserName(litmosUser.UserName),
                Id = litmosUser.Id,
                AccessLevel = litmosUser.AccessLevel,
                Active = litmosUser.Active,
                DisableMessages = litmosUser.DisableMessages,
                FullName = litmosUser.FullName,
                IsCustomUsername = litmosUser.IsCustomUsername,
                LastLogin = litmosUser.LastLogin,
                LoginKey = litmosUser.LoginKey,
                SkipFirstLogin = litmosUser.SkipFirstLogin,
                TimeZone = litmosUser.TimeZone
            })).ConfigureAwait(false);

            // Reads the account again after updating, so the returned model reflects what Litmos
            // stored.
            litmosUser = await this.userWebClient.HandleAsync(new UserGetByIdQuery { Id = litmosUser.Id }, cancellationToken).ConfigureAwait(false);
            return litmosUser;
        }

        /// <summary>
        /// The new account's username is the normalized platform id, so the first lookup in
        /// GetLitmosUserAsync finds it next time.
        /// </summary>
        private async Task<UserModel> AddLitmosUserAsync(CoreUserModel user, CustomerWithMetadataModel customerWithMetadata, CancellationToken cancellationToken)
        {
            string userName = NormalizeUserName(user.Id);
            // Name fallback order: the customer's name, then the user's given or family name, then
            // the part of the email before the first '@'. When a user has no customer and no
            // family name, the first and last name can both end up as that same local part.
            string firstName = customerWithMetadata?.Customer?.Name?.FirstName ?? (string.IsNullOrEmpty(user.GivenName) ? user.Email.Split('@')[0] : user.GivenName);
            string lastName = customerWithMetadata?.Customer?.Name?.LastName ?? (string.IsNullOrEmpty(user.FamilyName) ? user.Email.Split('@')[0] : user.FamilyName);
            // The customer's email wins only when it is non-empty; otherwise the core user's email
            // is used.
            string email = string.IsNullOrEmpty(customerWithMetadata?.Customer.Email) ? user.Email : customerWithMetadata?.Customer.Email;

            // The account is created active, with messages disabled, a custom username and the
            // first-login step skipped. The call passes default instead of the caller's token, so
            // it is not cancelled with the caller.
            return await this.userWebClient.HandleAsync(new UserCommand<UserCreateRequest>(new UserIdentifier(), new UserCreateRequest
            {
                UserName = userName,
                FirstName = firstName,
                LastName = lastName,
                Email = email,
                DisableMessages = true,
                IsCustomUsername = true,
                SkipFirstLogin = true,
                Active = true,
            }), default).ConfigureAwait(false);
        }

        /// <summary>
        /// Tries two usernames. For an id such as "provider|123", the first query asks for
        /// "provider_123" and the second for "provider|123". An id with no '|' is queried twice
        /// with the same string.
        /// </summary>
        private async Task<UserModel> GetLitmosUserAsync(string bratalorUserId, CancellationToken cancellationToken)
        {
            try
            {
                var litmosUserName = NormalizeUserName(bratalorUserId);
                return await this.userWebClient.HandleAsync(new UserGetByUserNameQuery { UserName = litmosUserName }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                try
                {
                    return await this.userWebClient.HandleAsync(new UserGetByUserNameQuery { UserName = bratalorUserId }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // null tells the caller to create a new Litmos account.
                    return null;
                }
            }
        }

        /// <summary>
        /// Replaces every '|' with '_', so "a|b|c" becomes "a_b_c".
        /// </summary>
        private static string NormalizeUserName(string id) => id.Replace("|", "_");
    }
}
