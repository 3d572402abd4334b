/*
 * Handles create and change commands for administrators and keeps each administrator tied to a
 * user account. Creation normalizes the email, then reuses the single user with that email or
 * creates one. It rejects a user already linked to an administrator, assigns a new ID and inserts
 * the aggregate. Change loads the aggregate, applies the request and saves it. Both paths finish
 * by asking UserRoleUpdater to refresh the roles of the linked user, after the repository write.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Aggregate;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Lucid.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands
{
    public class AdministratorCommandHandler : IAdministratorCommandHandler
    {
        private readonly IAdministratorRepository _administratorRepository;
        private readonly IAdministratorReader _administratorReader;
        private readonly IUserReader _userReader;
        private readonly IAdministratorIdGenerator _administratorIdGenerator;
        private readonly UserRoleUpdater _userRoleUpdater;
        private readonly IUserRepository _userRepository;

        public AdministratorCommandHandler(
            IAdministratorRepository administratorRepository,
            IAdministratorReader administratorReader,
            IUserReader userReader,
            IAdministratorIdGenerator administratorIdGenerator,
            UserRoleUpdater userRoleUpdater,
            IUserRepository userRepository)
        {
            _administratorRepository = administratorRepository;
            _administratorReader = administratorReader;
            _userReader = userReader;
            _administratorIdGenerator = administratorIdGenerator;
            _userRoleUpdater = userRoleUpdater;
            _userRepository = userRepository;
        }

        public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // A null request is rejected before any lookup or write happens.
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            // The normalized email is written back onto the request. This way the user lookup,
            // user creation and the request passed to InsertAsync all use the same form.
            command.Request.Email = Common.Validators.EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            // User
            var user = await GetUserWithEmail(command.Request.Email, cancellationToken).ConfigureAwait(false);
            // GetUserWithEmail returns null for zero matches and also for two or more. In either
            // case a new user is inserted, with a null password.
            if (user == null) user = await CreateUserAsync(command.Request.Email, null, cancellationToken).ConfigureAwait(false);

            // Administrator
            await ValidateUniqueUserIdAsync(user, cancellationToken).ConfigureAwait(false);
            // The ID is generated only after the uniqueness check passes. It is stored in the
            // command's identifier, so the aggregate constructor and the insert both see it.
            command.Identifier.Id = await _administratorIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);
            // Only the roles, the resolved user ID and the name reach the aggregate; the email
            // stays on the original request.
            var insertRequest = new AdministratorCreateForAggregateRequest()
            {
                Roles = command.Request.Roles,
                UserId = user.Id,
                Name = command.Request.Name
            };
            var administratorAggregate = new AdministratorAggregate(command.Identifier, insertRequest);
            var model = await _administratorRepository
                .InsertAsync(administratorAggregate, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            // User
            await _userRoleUpdater.UpdateRolesAsync(user.Id, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Inserts a user built from just the email. The password goes straight to the user
        /// repository, and within this class it is always null.
        /// </summary>
        private async Task<UserModel> CreateUserAsync(string email, string password, CancellationToken cancellationToken = default)
        {
            email.Validate(nameof(email));

            var aggregate = new UserAggregate(new UserCreateRequest { Email = email });
            var model = await _userRepository.InsertAsync(aggregate, password, cancellationToken).ConfigureAwait(false);

            return model;
        }

        public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            // A change must carry an ETag that passes validation before the aggregate is loaded.
            command.Identifier.ETag.Validate(nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await _administratorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            var aggregate = aggregateWithMetadata.Aggregate;

            // Apply replaces the roles, name and archived flag but leaves UserId alone, so the
            // role refresh below targets the same user as before.
            aggregate.Apply(command.Request);

            var model = await _administratorRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            // User
            await _userRoleUpdater.UpdateRolesAsync(aggregate.UserId, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Throws when any administrator already references the user's ID; a null or empty item
        /// list counts as free. For example, if one administrator already has the user's ID as its
        /// UserId, the create fails here before an ID is generated.
        /// </summary>
        private async Task ValidateUniqueUserIdAsync(UserModel user, CancellationToken cancellationToken = default)
        {
            // Query
            var query = new AdministratorGetAllQuery { UserId = user.Id };
            var result = await _administratorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            if (result.Items == null || !result.Items.Any()) return;

            throw new ObjectAlreadyExistsException($"User ID {user.Id} with email {user.Email} is already in use.");
        }

        /// <summary>
        /// Returns the user only when the email query yields exactly one item. Zero items, two or
        /// more, or a null list all give null.
        /// </summary>
        private async Task<UserModel> GetUserWithEmail(string email, CancellationToken cancellationToken = default)
        {
            email.Validate(nameof(email));

            var query = new UserGetAllQuery { Email = email };
            var result = await _userReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            if (result.Items == null || result.Items.Count() != 1) return null;

            return result.Items.Single();
        }
    }
}
