/*
 * Creates and changes administrators, each linked to one user record. Create normalizes the email,
 * reuses the single user with that email or creates one, and refuses a user already linked to an
 * administrator. It then takes a new id, builds the aggregate and inserts it. Change loads the
 * aggregate, applies the request and saves it. Both paths end, after the administrator is stored,
 * by asking the user command handler to update that user's roles.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Commands;

using Bratalor.Central.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.User.Commands;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

public class AdministratorCommandHandler :
    IAdministratorCommandHandler
{
    private readonly IAdministratorRepository administratorRepository;
    private readonly IUserCommandHandler userCommandHandler;
    private readonly IAdministratorReader administratorReader;
    private readonly IUserReader userReader;
    private readonly IAdministratorIdGenerator administratorIdGenerator;

    public AdministratorCommandHandler(
        IAdministratorRepository administratorRepository,
        IUserCommandHandler userCommandHandler,
        IAdministratorReader administratorReader,
        IUserReader userReader,
        IAdministratorIdGenerator administratorIdGenerator)
    {
        this.administratorRepository = administratorRepository;
        this.userCommandHandler = userCommandHandler;
        this.administratorReader = administratorReader;
        this.userReader = userReader;
        this.administratorIdGenerator = administratorIdGenerator;
    }

    public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorCreateRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // The normalized email is written back onto the request, so the user lookup, any new user
        // and the insert below all see the same form.
        command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));
        
        var user = await this.GetUserWithEmail(command.Request.Email, cancellationToken).ConfigureAwait(false);

        // GetUserWithEmail returns null for zero or several matches. In both cases a new user is
        // created with the request's email, FirstName as given name and LastName as family name,
        // and Phone left null.
        if (user == null)
        {
            // Creating a new user
            user = await this.userCommandHandler.HandleAsync(new UserCommand<UserCreateExtendedRequest>(new UserIdentifier(), new UserCreateExtendedRequest()
            {
                Request = new UserCreateRequest()
                {
                    Email = command.Request.Email,
                },
                ContactInfo = new UserChangeContactInfoRequest
                {
                    GivenName = command.Request.PersonName.FirstName,
                    FamilyName = command.Request.PersonName.LastName,
                    Phone = null,
                }
            }), cancellationToken).ConfigureAwait(false);
        }

        // Runs for both reused and freshly created users, and throws if any administrator already
        // references this user's id.
        await this.ValidateUniqueUserIdAsync(user, cancellationToken).ConfigureAwait(false);

        // The id is taken only after the uniqueness check passes. It is written into the caller's
        // identifier, which the aggregate constructor copies into its Id.
        command.Identifier.Id = await this.administratorIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

        // Email is taken from the user model rather than the request; roles and person name come
        // straight from the request.
        var administratorCreateRequestForAggregate = new AdministratorCreateForAggregateRequest
        {
            Roles = command.Request.Roles,
            UserId = user.Id,
            ContactInfo = new AdministratorContactInfoModel
            {
                Email = user.Email,
                PersonName = command.Request.PersonName,
            },
        };

        var administratorAggregate = new AdministratorAggregate(command.Identifier, administratorCreateRequestForAggregate);

        var administratorModel = await this.administratorRepository.InsertAsync(administratorAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

        // Roles are refreshed only after the insert returns, so an insert that throws leaves the
        // user's roles untouched.
        await UpdateUserRoles(user.Id, cancellationToken).ConfigureAwait(false);

        return administratorModel;
    }

    /// <summary>
    /// The identifier must carry an ETag. The aggregate is then loaded, changed in memory through
    /// Apply and persisted with UpdateAsync, and after that the linked user's roles are refreshed.
    /// </summary>
    public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // Checked before loading, so a request without an ETag fails without touching the
        // repository.
        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

        var administratorAggregateWithMetadata = await this.administratorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        administratorAggregateWithMetadata.Aggregate.Apply(command.Request);

        var administratorModel = await this.administratorRepository.UpdateAsync(administratorAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

        await UpdateUserRoles(administratorAggregateWithMetadata.Aggregate.UserId, cancellationToken).ConfigureAwait(false);

        return administratorModel;
    }
    
    /// <summary>
    /// Sends an empty UserUpdateRolesRequest for the given user; a null or empty userId skips the
    /// call instead of failing.
    /// </summary>
    private async Task UpdateUserRoles(string userId, CancellationToken cancellationToken = default)
    {
        if (!string.IsNullOrEmpty(userId))
        {
            await this.userCommandHandler.HandleAsync(new UserCommand<UserUpdateRolesRequest>(new UserIdentifier(userId), new UserUpdateRolesRequest()), cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task ValidateUniqueUserIdAsync(UserModel user, CancellationToken cancellationToken = default)
    {
        var administratorsWithSameUserId = await this.administratorReader.HandleAsync(new AdministratorGetAllQuery { UserId = user.Id }, cancellationToken).ConfigureAwait(false);

        // A null or empty Items list means no administrator uses this user. Anything else throws,
        // with an error code and the email added to the exception data.
        if (administratorsWithSameUserId.Items == null || !administratorsWithSameUserId.Items.Any())
        {
            return;
        }

        // The same user cannot be accepted due to following business rules.
        // 1) Email changes must be in parallel performed via user aggregate. The admininistrator email is cached from user.
        // 2) It makes the user - aggregate connection stable. 
        throw new ObjectAlreadyExistsException($"User ID {user.Id} with email {user.Email} is already in use.")
            .AddToData("Error", "UserEmailAlreadyExists")
            .AddToData("Email", user.Email);
    }

    /// <summary>
    /// Validates the email as required, then queries users by email. Exactly one match returns that
    /// user, while none, several or a null Items list return null, which the create handler treats
    /// as no user.
    /// </summary>
    private async Task<UserModel> GetUserWithEmail(string email, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(email, nameof(email));

        var query = new UserGetAllQuery { Email = email };
        var users = await this.userReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        return users.Items != null && users.Items.Count() == 1
            ? users.Items.Single()
            : null!;
    }
}
