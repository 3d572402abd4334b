/*
 * Adds employees to a clinic, changes their rights and removes them by forwarding commands to the
 * clinic-employee web client, then rereading the result through the employee query handler.
 * Creation accepts either an existing user id or an email. With an email, it first finds or
 * creates the central user and fills in names; for a brand-new user, it also fetches the clinic
 * and sends a reset-password email. The create path overwrites Email and UserId on the incoming
 * request, so later steps read the normalized values. Every public method checks the request for
 * null and validates identifier ids before any remote call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Pro.WebClient.Domain.Clinic;
using Bratalor.Pro.WebClient.Domain.Clinic.Queries;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Commands;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands
{
    public class ProClinicEmployeeCommandHandler : IProClinicEmployeeCommandHandler
    {
        /// <summary>
        /// Remote client that actually creates, changes and removes clinic employees; this handler
        /// only builds its commands.
        /// </summary>
        private readonly IClinicEmployeeWebClient proClinicEmployeeWebClient;
        private readonly IProClinicEmployeeQueryHandler proClinicEmployeeQueryHandler;
        private readonly IUserQueryHandler userQueryHandler;
        /// <summary>
        /// User command handler from this domain's User namespace. It creates users with contact
        /// info and renames existing ones.
        /// </summary>
        private readonly User.Commands.IUserCommandHandler userCommandHandler;
        private readonly IClinicWebClient clinicWebClient;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;

        public ProClinicEmployeeCommandHandler(IClinicEmployeeWebClient proClinicEmployeeWebClient, 
            IProClinicEmployeeQueryHandler proClinicEmployeeQueryHandler,
            IUserQueryHandler userQueryHandler,
            User.Commands.IUserCommandHandler userCommandHandler,
            IClinicWebClient clinicWebClient,
            IEmailTemplateCommandHandler emailTemplateCommandHandler)
        {
            this.proClinicEmployeeWebClient = proClinicEmployeeWebClient;
            this.proClinicEmployeeQueryHandler = proClinicEmployeeQueryHandler;
            this.userQueryHandler = userQueryHandler;
            this.userCommandHandler = userCommandHandler;
            this.clinicWebClient = clinicWebClient;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
        }

        /// <summary>
        /// Ensures a user stands behind the employee, creates the employee through the web client,
        /// and returns the employee reread by the id the client returns.
        /// </summary>
        public async Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ClinicId, nameof(command.Identifier.ClinicId));

            // Empty strings become null here so the two checks below treat "" as unset. For
            // example, Email "" with UserId "u1" passes as a UserId-only request.
            if (string.IsNullOrEmpty(command.Request.Email)) command.Request.Email = null;
            if (string.IsNullOrEmpty(command.Request.UserId)) command.Request.UserId = null;

            // Exactly one of Email and UserId must remain; if neither or both are set, it throws
            // before any remote call.
            if (command.Request.Email == null && command.Request.UserId == null) throw new InvalidOperationException("Must set either Email or UserId");
            if (command.Request.Email != null && command.Request.UserId != null) throw new InvalidOperationException("Cannot set both Email or UserId");

            if (command.Request.Email != null) // must validate the request data if we must create new user
            {
                // Names are required only on the email path, because only there may they be
                // written onto a new or nameless user.
                RequiredStringValidator.Validate(command.Request.FirstName, nameof(command.Request.FirstName));
                RequiredStringValidator.Validate(command.Request.LastName, nameof(command.Request.LastName));

                // The normalized email overwrites the request value, so the lookup, user creation
                // and the email template all use the same form.
                command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));
                var user = await GetUserWithEmail(command.Request.Email, cancellationToken).ConfigureAwait(false);

                if (user == null) // if there's no user with that email, create the user object first.
                {
                    user = await userCommandHandler.HandleAsync(new UserCommand<User.Commands.Request.UserCreateExtendedRequest>(new UserIdentifier(), new()
                    {
                        Request = new UserCreateRequest
                        {
                            Email = command.Request.Email,
                            Password = null // send email with ResetLink
                        },
                        ContactInfo = new User.Commands.Request.UserChangeContactInfoRequest
                        {
                            GivenName = command.Request.FirstName,
                            FamilyName = command.Request.LastName
                        }
                    }, null), cancellationToken).ConfigureAwait(false);
                    
                    // The clinic is fetched only to put its Name into the email.
                    var cvi = await clinicWebClient.HandleAsync(new ClinicGetByIdQuery { Id = command.Identifier.ClinicId }, default).ConfigureAwait(false);
                    var empUserName = command.Request.FirstName + " " + command.Request.LastName;
                    // Fills the template placeholders EmployeeName, EmailAddress and ClinicName.
                    // EmployeeName is FirstName and LastName joined by one space.
                    var placeholderDictionary = new Dictionary<string, string>() { { "EmployeeName", empUserName }, { "EmailAddress", command.Request.Email }, { "ClinicName", cvi.Name } };
                    var emailTemplateSendRequest = new EmailTemplateSendRequest
                    {
                        To = new[] { command.Request.Email },
                        PlaceholderDictionary = placeholderDictionary
                    };
                    // The user is created before this send. If the send throws, the user remains,
                    // and a repeat of the command finds that user and sends no email.
                    await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand<EmailTemplateSendRequest>(new EmailTemplateIdentifier {Id = "clinicemployeeresetpassword"}, emailTemplateSendRequest, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                }
                else if (string.IsNullOrEmpty(user.GivenName) && string.IsNullOrEmpty(user.FamilyName)) // if the name of the user object is empty, set user name as provided by request names
                {
                    // Only a user with both names empty is renamed; a user with either name set
                    // keeps it, and the request names are ignored.
                    await userCommandHandler.HandleAsync(new UserCommand<UserChangeNameRequest>(new UserIdentifier(user.Id), new UserChangeNameRequest
                    {
                        GivenName = command.Request.FirstName,
                        FamilyName = command.Request.LastName
                    }, null), cancellationToken).ConfigureAwait(false);
                }

                // Both a found user and a created user reach this line, so UserId is always set
                // after this block.
                command.Request.UserId = user.Id;
            }

            // Sends the user id as ZapId along with the requested rights; the web client answers
            // with the new employee's id.
            string id = await proClinicEmployeeWebClient.HandleAsync(new ClinicEmployeeCommand<CreateClinicEmployeeRequest>(new() { ClinicId = command.Identifier.ClinicId }, new()
            {
                ZapId = command.Request.UserId,
                Rights = command.Request?.Rights
            }), cancellationToken).ConfigureAwait(false);

            // Rereading returns the employee as the query side sees it, rather than echoing the
            // request back.
            return await proClinicEmployeeQueryHandler.HandleAsync(new ProClinicEmployeeGetByIdQuery
            {
                ClinicId = command.Identifier.ClinicId,
                Id = id
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Turns an ObjectNotFoundException from the user lookup into null so the caller can branch
        /// on absence. Any other exception still propagates.
        /// </summary>
        private async Task<UserModel?> GetUserWithEmail(string email, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(email, nameof(email));
            UserModel? user;

            try
            {
                user = await userQueryHandler.HandleAsync(new User.Queries.UserGetByEmailQuery { Email = email }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }

            return user;
        }

        /// <summary>
        /// Sends the new rights for one existing employee, then rereads and returns that employee.
        /// </summary>
        public async Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeChangeRightsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            // Unlike creation, both ClinicId and Id are required here because the target employee
            // already exists.
            RequiredStringValidator.Validate(command.Identifier.ClinicId, nameof(command.Identifier.ClinicId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await proClinicEmployeeWebClient.HandleAsync(new ClinicEmployeeCommand<ChangeClinicEmployeeRightsRequest>(
                new() { ClinicId = command.Identifier.ClinicId, Id = command.Identifier.Id },
                new() { Rights = command.Request?.Rights }), cancellationToken).ConfigureAwait(false);

            return await proClinicEmployeeQueryHandler.HandleAsync(new ProClinicEmployeeGetByIdQuery
            {
                ClinicId = command.Identifier.ClinicId,
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Removal carries no data. The empty request must still be non-null, the target comes
        /// wholly from the identifier, and nothing is reread or returned.
        /// </summary>
        public async Task HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.ClinicId, nameof(command.Identifier.ClinicId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await proClinicEmployeeWebClient.HandleAsync(new ClinicEmployeeCommand<Pro.WebClient.Domain.ClinicEmployee.Commands.Requests.ClinicEmployeeRemoveRequest>(
                new() { ClinicId = command.Identifier.ClinicId, Id = command.Identifier.Id },
                new()), cancellationToken).ConfigureAwait(false);
        }
    }
}
