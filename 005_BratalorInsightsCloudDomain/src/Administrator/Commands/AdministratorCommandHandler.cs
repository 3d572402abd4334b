/*
 * Creates and changes administrator aggregates, then refreshes the linked user's roles after each
 * write. Create normalizes the email and reuses the single user with that email, or creates one
 * through the user command handler. It then rejects a user that already has an administrator,
 * takes a new id from the generator, builds the aggregate and inserts it. Change requires an ETag,
 * loads the aggregate, applies the request and saves it. Both paths finish with a roles update for
 * the linked user, sent only after the administrator write has returned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Insights.Cloud.Domain.Administrator.Queries;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using ZettaVision.CloudCore.Domain.User.Queries;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using Bratalor.Insights.Cloud.Domain.User.Commands.Request;
using UserCreateRequest = ZettaVision.CloudCore.Domain.User.Commands.Requests.UserCreateRequest;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands
{
    public class AdministratorCommandHandler : IAdministratorCommandHandler
    {
        private readonly IAdministratorRepository administratorRepository;
        private readonly Bratalor.Insights.Cloud.Domain.User.Commands.IUserCommandHandler userCommandHandler;
        private readonly IAdministratorReader administratorReader;
        private readonly IUserReader userReader;
        private readonly IAdministratorIdGenerator administratorIdGenerator;

        public AdministratorCommandHandler
            (IAdministratorRepository administratorRepository,
                Bratalor.Insights.Cloud.Domain.User.Commands.IUserCommandHandler userCommandHandler,
                IAdministratorReader administratorReader,
                IUserReader userReader,
                IAdministratorIdGenerator administratorIdGenerator
            )
        {
            this.administratorRepository = administratorRepository;
            this.userCommandHandler = userCommandHandler;
            this.administratorReader = administratorReader;
            this.userReader = userReader;
            this.administratorIdGenerator = administratorIdGenerator;
        }

        #region Create
        public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            //-- Ensure email format
            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            // Normalization writes back into the request, so the lookup, any created user and
            // InsertAsync all see one email. The lookup gives null for zero or several matches,
            // and either way a new user holding only this email is created.
            var userModel = await this.GetUserWithEmail(command.Request.Email, cancellationToken).ConfigureAwait(false) ??
                await this.userCommandHandler.HandleAsync(new UserCommand<UserCreateRequest>(new UserIdentifier(), new UserCreateRequest { Email = command.Request.Email }), cancellationToken).ConfigureAwait(false);

            //-- Confirm not already there
            await ValidateUniqueUserIdAsync(userModel,cancellationToken).ConfigureAwait(false);

            // Reached only when no administrator holds this user id, so a rejected request takes
            // no id. The check runs after the user step, so a user created just above stays in
            // place when it throws.
            command.Identifier.Id = await this.administratorIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            //-- Create Aggregate Request
            var createAggregateRequest = new AdministratorCreateForAggregateRequest
            {
                Roles = command.Request.Roles,
                UserId = userModel.Id,
                ContactInfo = new AdministratorContactInfoModel
                {
                    Email = userModel.Email,
                    PersonName = command.Request.PersonName
                }
            };

            // The contact email comes from the user record, while roles and person name come from
            // the request.
            AdministratorAggregate aggregate = new AdministratorAggregate(command.Identifier, createAggregateRequest);
            // The roles update that follows runs only after this insert, so if it throws the
            // administrator is already stored.
            AdministratorModel resultModel = await administratorRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            //-- Update User Roles
            await UpdateUserRoles(userModel.Id, cancellationToken).ConfigureAwait(false);

            return resultModel;
        }
        #endregion

        #region Change

        /// <summary>
        /// No user lookup happens here; the roles update targets the UserId already stored on the
        /// loaded aggregate.
        /// </summary>
        public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // An identifier without an ETag is rejected before anything is loaded.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            var aggregateMetadata = await administratorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The request changes the loaded aggregate in memory; UpdateAsync then persists it
            // with the loaded metadata.
            aggregateMetadata.Aggregate.Apply(command.Request);

            AdministratorModel resultModel = await administratorRepository.UpdateAsync(aggregateMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);


            //-- Update User Roles
            await UpdateUserRoles(aggregateMetadata.Aggregate.UserId, cancellationToken).ConfigureAwait(false);

            return resultModel;
        }
        #endregion


        #region private methods


        /// <summary>
        /// Null or empty user ids skip the call. The request sets no fields besides the user id, so
        /// the resulting roles are decided by the user command handler.
        /// </summary>
        private async Task UpdateUserRoles(string userId, CancellationToken cancellationToken = default)
        {
            if (!string.IsNullOrEmpty(userId))
            {
                await userCommandHandler.HandleAsync(new UserCommand<UserUpdateRolesRequest>(new UserIdentifier(userId), new UserUpdateRolesRequest()), cancellationToken).ConfigureAwait(false);
            }
        }

        private async Task ValidateUniqueUserIdAsync(UserModel user, CancellationToken cancellationToken = default)
        {
            // Only one page of results is read, and null or empty Items counts as the user id
            // being free.
            var result = await administratorReader.HandleAsync(new AdministratorGetAllQuery() { UserId = user.Id }, cancellationToken).ConfigureAwait(false);
            if (result.Items != null && result.Items.Any())
            {
                throw new ObjectAlreadyExistsException($"User ID {user.Id} with email {user.Email} is already in use.");
            }
        }

        private async Task<UserModel> GetUserWithEmail(string email, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(email, nameof(email));

            var result = await userReader.HandleAsync(new UserGetAllQuery { Email = email }, cancellationToken).ConfigureAwait(false);
            // Exactly one match is required: two users sharing the email give a Count of 2, so
            // null is returned and the create path makes a new user.
            if (result.Items == null || result.Items.Count() != 1)
            {
                return null;
            }

            return result.Items.Single();
        }
        #endregion
    }
}
