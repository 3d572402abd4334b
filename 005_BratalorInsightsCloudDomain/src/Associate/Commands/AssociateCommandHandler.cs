/*
 * Runs the associate commands: create, send and accept an invitation, change details, and upload
 * or remove a photo. Most handlers validate the request, load the aggregate, apply the request to
 * it, then save through the repository with the request and the acting user id; create instead
 * builds a new aggregate and inserts it. Other handlers are called along the way: account queries
 * before writes, the calendar handler after create, the user handlers to create users and refresh
 * roles, and the email template handler with the emailer to send invitations. The name and user-id
 * uniqueness checks read the account's associates through the query handler before anything is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.User.Commands;
using Bratalor.Insights.Cloud.Domain.User.Commands.Request;
using Bratalor.Insights.Cloud.Domain.User.Queries;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Associate.Aggregate;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Associate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account;
using ZettaVision.CloudCore.Domain.User.Queries;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Commands;
using UserCreateRequest = ZettaVision.CloudCore.Domain.User.Commands.Requests.UserCreateRequest;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands
{
    public class AssociateCommandHandler : IAssociateCommandHandler
    {
        private readonly IAssociateRepository associateRepository;
        private readonly IAssociateQueryHandler associateQueryHandler;
        private readonly IAssociateIdGenerator associateIdGenerator;
        private readonly IAssociateImageRepository associateImageRepository;
        private readonly IUserCommandHandler userCommandHandler;
        private readonly IPhoneValidator phoneValidator;
        private readonly IEmailer emailer;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        /// <summary>
        /// Turns a saved associate model into the link placed in the invitation email.
        /// </summary>
        private readonly AssociateInvitationUrlCalculator associateInvitationUrlCalculator;
        /// <summary>
        /// Used only by create, to flag the account's calendar file as needing a rebuild.
        /// </summary>
        private readonly IAccountCalendarCommandHandler accountCalendarCommandHandler;
        /// <summary>
        /// Used only when accepting an invitation for an existing user, to look that user up.
        /// </summary>
        private readonly IUserQueryHandler userQueryHandler;

        /// <summary>
        /// Takes every collaborator by injection and keeps it in a readonly field for the handler
        /// methods below.
        /// </summary>
        public AssociateCommandHandler(IAssociateRepository associateRepository,
                                        IAssociateQueryHandler associateQueryHandler,
                                        IAssociateIdGenerator associateIdGenerator,
                                        IAssociateImageRepository associateImageRepository,
                                        IUserCommandHandler userCommandHandler,
                                        IPhoneValidator phoneValidator,
                                        IEmailer emailer,
                                        IAccountQueryHandler accountQueryHandler,
                                        IEmailTemplateCommandHandler emailTemplateCommandHandler,
                                        AssociateInvitationUrlCalculator associateInvitationUrlCalculator,
                                        IAccountCalendarCommandHandler accountCalendarCommandHandler,
                                        IUserQueryHandler userQueryHandler)
        {
            this.associateRepository = associateRepository;
            this.associateQueryHandler = associateQueryHandler;
            this.associateIdGenerator = associateIdGenerator;
            this.associateImageRepository = associateImageRepository;
            this.userCommandHandler = userCommandHandler;
            this.phoneValidator = phoneValidator;
            this.emailer = emailer;
            this.accountQueryHandler = accountQueryHandler;
            this.emailTemplateCommandHandler =emailTemplateCommandHandler;
            this.associateInvitationUrlCalculator = associateInvitationUrlCalculator;
            this.userQueryHandler = userQueryHandler;
            this.accountCalendarCommandHandler = accountCalendarCommandHandler;
        }

        /// <summary>
        /// Creates an associate under an existing account. Checks run before the id is generated
        /// and the aggregate is inserted, so a request rejected by a check stores nothing; the
        /// calendar flag is set only after the insert returns the model.
        /// </summary>
        public async Task<AssociateModel> HandleAsync(AssociateCommand<AssociateCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {   
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.AccountId, nameof(command.Request.AccountId));
            
            // The fetched account is not kept; the call is made before any write, so whatever it
            // throws stops the create.
            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery() { Id = command.Request.AccountId }, cancellationToken).ConfigureAwait(false);
            // A null current id means every associate in the account is compared, since the new
            // one has no id yet.
            await ValidateNameIsNotInUseAsync(command.Request.AccountId, command.Request.Name, null, cancellationToken).ConfigureAwait(false);

            // Only a non-empty phone is normalized; null or empty stays as given. The normalized
            // value is written back into the request so the aggregate and the insert both see it.
            if (!string.IsNullOrEmpty(command.Request.Phone))
            {
                command.Request.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Phone);
            }

            // The generated id is written into the command's identifier, which the aggregate
            // constructor then receives.
            command.Identifier.Id = await associateIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);
            var associateAggregate = new AssociateAggregate(command.Identifier, command.Request);
            var model = await associateRepository.InsertAsync(associateAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // This function can't be called before a model is inserted
            await accountCalendarCommandHandler.HandleAsync(new AccountCalendarCommand<AccountCalendarChangeIcsFileDirtyRequest>(new AccountCalendarIdentifier(model.AccountId),
                                                                    new AccountCalendarChangeIcsFileDirtyRequest() { Dirty = true},
                                                                    command.CreatedByUserId),
                                                            cancellationToken).ConfigureAwait(false);
            
            return model;
        }

        /// <summary>
        /// Records that an invitation goes to the given address, then emails it. The caller must
        /// supply the ETag it last read. The update is saved before the email is rendered and sent,
        /// so a failure in sending leaves the saved change in place.
        /// </summary>
        public async Task<AssociateModel> HandleAsync(AssociateCommand<AssociateSendInvitationRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            // The normalized address replaces the raw one in the request, so the aggregate and the
            // email recipient use the same value.
            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            var loadResult = await associateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            loadResult.Aggregate.Apply(command.Request);
            
            var model = await associateRepository.UpdateAsync(loadResult, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // The link is computed from the saved model, after the update, not from the loaded
            // aggregate.
            var invitationUrl = associateInvitationUrlCalculator.Calculate(model);

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery() { Id = model.AccountId }, default(CancellationToken)).ConfigureAwait(false);
            // Keys must match the placeholders in the invitationassociate template: wpname is the
            // long form of the account's master client name, associatename the short form of the
            // associate's name, and wpcontactinfo a signature built from the account.
            var emailValues = new Dictionary<string, string>
            {
                { "wpname", account.MasterClientInfo.PersonInfo.Name.ToLong() },
                { "associatename", model.Name.ToShort() },
                { "inviteurl", invitationUrl },
                { "wpcontactinfo", AccountContactInfoEmailSignatureGenerator.Generate(account) }
            };

            // Fills the named template with the placeholder values and returns the subject and
            // body used below.
            var email = await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(new EmailTemplateIdentifier("invitationassociate"), new EmailTemplateCreatePopulatedEmailTemplateRequest() { PlaceholderDictionary = emailValues }), cancellationToken).ConfigureAwait(false);

            // Sent only to the request's address; replies go to the account's address chosen by
            // GetWpEmail.
            await emailer.SendAsync(new EmailSendRequestModel() 
            {
                Body = email.Body,
                To = new[] { command.Request.Email },
                Subject = email.Subject,
                DebugText = "invitationassociate",
                ReplyTo = GetWpEmail(account)
            }).ConfigureAwait(false);        

            return model; 
        }

        /// <summary>
        /// Links the associate to a user, either an existing one named by UserId or a new one
        /// created from Email and Password. UserId takes precedence: when it is non-empty, Email
        /// and Password are ignored. No ETag check is made here. After saving, the linked user's
        /// roles are refreshed.
        /// </summary>
        public async Task<AssociateModel> HandleAsync(AssociateCommand<AssociateAcceptInvitationRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Loaded first because both branches need the associate's AccountId.
            var associateAggregateWithMetadata = await associateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(command.Request.UserId))
            {
                var user = await userQueryHandler.HandleAsync(new UserGetByIdQuery() { Id = command.Request.UserId}).ConfigureAwait(false);
                var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery() { Id = associateAggregateWithMetadata.Aggregate.AccountId }).ConfigureAwait(false);
                // The account's own user cannot also be its associate; the id compared is the one
                // returned by the user query.
                if (user.Id == account.UserId)
                {
                    throw new InvalidOperationException("Cannot use the user id on the account");
                }

                // Rejects the user if any associate in this account already carries that user id.
                await ValidateUserIdIsNotInUseAsync(associateAggregateWithMetadata.Aggregate.AccountId, command.Request.UserId, cancellationToken).ConfigureAwait(false);
            }
            else 
            {
              // Both fields are required only on this branch, where a new user is created.
              RequiredStringValidator.Validate(command.Request.Email, nameof(command.Request.Email));
              RequiredStringValidator.Validate(command.Request.Password, nameof(command.Request.Password));

                // The user is created before the associate is updated, so if the update fails
                // afterwards the new user remains.
                var user = await userCommandHandler.HandleAsync(new UserCommand<UserCreateRequest>(new UserIdentifier(), new UserCreateRequest() { Email = command.Request.Email, Password = command.Request.Password }), cancellationToken).ConfigureAwait(false);
                // Writing the new id back into the request lets the Apply call below record it on
                // the aggregate.
                command.Request.UserId = user.Id;
            }

            associateAggregateWithMetadata.Aggregate.Apply(command.Request);
            var model = await associateRepository.UpdateAsync(associateAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // Uses the UserId from the saved model, which both branches have set.
            await UpdateUserRoles(model.UserId).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Edits an associate's details; the caller must supply the ETag. The phone is normalized
        /// before loading, and the name check excludes this associate, so keeping its current name
        /// passes: renaming A1 to its own name drops A1 from the list and finds no match.
        /// </summary>
        public async Task<AssociateModel> HandleAsync(AssociateCommand<AssociateChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            if (!string.IsNullOrEmpty(command.Request.Phone))
            {
                command.Request.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Phone);
            }

            var associateAggregateWithMetadata = await associateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            await ValidateNameIsNotInUseAsync(associateAggregateWithMetadata.Aggregate.AccountId, command.Request.Name, command.Identifier.Id, cancellationToken).ConfigureAwait(false);
            
            associateAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await associateRepository.UpdateAsync(associateAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // Roles are refreshed only for an associate already linked to a user.
            if (!string.IsNullOrEmpty(model.UserId))
            {
                await UpdateUserRoles(model.UserId).ConfigureAwait(false);
            }
                                
            return model;

        }

        /// <summary>
        /// Stores a new photo for the associate. The aggregate is loaded before the file is stored;
        /// the stored image result, not the raw stream, is then applied to the aggregate and saved.
        /// </summary>
        public async Task<AssociateModel> HandleAsync(AssociateCommand<AssociateUploadImageRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            // File must be non-null since its Length is read directly. The limit is inclusive:
            // 6,000,000 bytes passes, 6,000,001 is rejected.
            if (command.Request.File.Length > 6000000)
            {
                throw new InvalidOperationException("File cannot be larger than 6,000,000 bytes");
            }

            var associateAggregateWithMetadata = await associateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            var image = await associateImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false);

            // Wraps the stored image in the request type the aggregate and repository update take.
            var command2 = new AssociateUploadImageAggregateRequest() { Image = image };
            associateAggregateWithMetadata.Aggregate.Apply(command2);

            var model = await associateRepository.UpdateAsync(associateAggregateWithMetadata, 
                                                                command2, 
                                                                command.CreatedByUserId, 
                                                                cancellationToken).ConfigureAwait(false);

              
            return model;

        }

        /// <summary>
        /// Removes the photo from the aggregate and saves it; the caller must supply the ETag. Only
        /// the aggregate is changed here, and the image repository is not called.
        /// </summary>
        public async Task<AssociateModel> HandleAsync(AssociateCommand<AssociateRemoveImageRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var associateAggregateWithMetadata = await associateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            associateAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await associateRepository.UpdateAsync(associateAggregateWithMetadata, 
                                                                command.Request, 
                                                                command.CreatedByUserId, 
                                                                cancellationToken).ConfigureAwait(false);

              
            return model;

        }


        /// <summary>
        /// Throws ObjectAlreadyExistsException when another associate in the account has the same
        /// first, middle and last name. An empty or null list passes at once. When
        /// currentAssociateId is given, that associate is left out, so an edit does not clash with
        /// itself.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string accountId, PersonNameModel name, string currentAssociateId = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var associates = (await associateQueryHandler.HandleAsync(new AssociateGetAllQuery() { AccountId = accountId}, default(CancellationToken)).ConfigureAwait(false)).Items;
            if (associates == null || !associates.Any())
            {
                return;
            }

            if (!string.IsNullOrEmpty(currentAssociateId))
            {
                associates = associates.Where(a => a.Id != currentAssociateId).ToList();
            }
            
            
            if (associates.Any(a => AssociateNameMatches(a.Name, name)))
            {
                throw new ObjectAlreadyExistsException("Name is already in use");
            }
        }

        /// <summary>
        /// Any associate returned for this account and user id counts as a conflict, so the user id
        /// must not already be linked in the account.
        /// </summary>
        private async Task ValidateUserIdIsNotInUseAsync(string accountId, string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var associates = (await associateQueryHandler.HandleAsync(new AssociateGetAllQuery() { AccountId = accountId, UserId = userId }, default(CancellationToken)).ConfigureAwait(false)).Items;
            if (associates == null || !associates.Any())
            {
                return;
            }

            throw new ObjectAlreadyExistsException("UserId is already in use in the account");
        }

        /// <summary>
        /// Compares the three name parts by ordinal string equality: case matters, so "Ann" and
        /// "ann" differ, while two null middle names count as equal.
        /// </summary>
        private bool AssociateNameMatches(PersonNameModel person1, PersonNameModel person2)
        {
            if (person1.FirstName != person2.FirstName)
            {
                return false;
            }
            if (person1.LastName != person2.LastName)
            {
                return false;
            }
            if (person1.MiddleName != person2.MiddleName)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the business profile email when the profile and its Email are both non-null;
        /// otherwise falls back to the master client's contact email. An empty business email does
        /// not trigger the fallback.
        /// </summary>
        private string GetWpEmail(Bratalor.Insights.Cloud.Domain.Account.Models.AccountModel account)
        {
            return account.BusinessProfile?.Email ?? account.MasterClientInfo.ContactInfo.Email;
        }      

        /// <summary>
        /// Sends an empty roles request for the user, leaving the user handler to work out the
        /// roles; a null or empty id makes no call.
        /// </summary>
        private async Task UpdateUserRoles(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!string.IsNullOrEmpty(userId))
            {
                await userCommandHandler.HandleAsync(new UserCommand<Bratalor.Insights.Cloud.Domain.User.Commands.Request.UserUpdateRolesRequest>(new UserIdentifier(userId),
                                                                                        new UserUpdateRolesRequest()),
                                                                                        cancellationToken).ConfigureAwait(false);

            }
        }
    }
}
