/*
 * Handles invitation commands for an account: staff-created and self-sign-up creation, revoke,
 * resend, and processing an accepted invitation that links a local client to a remote account.
 * Create paths check license and settings, resolve the client by id or email, reject Pending or
 * Completed duplicates, insert through the repository and then email the invitee with a template
 * chosen by the after-process location. Process and reprocess save the acceptance and may enqueue
 * a run-process command carrying the saved ETag. Running checks that ETag, then chains steps that
 * each reload the aggregate by the current model's ETag, apply one change and save; chain failures
 * are recorded on the invitation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

using Bratalor.Insights.Cloud.Domain.Account;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Exceptions;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Exceptions;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Aggregate;
using Bratalor.Insights.Cloud.Domain.Invitation.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Exceptions;
using Bratalor.Insights.Cloud.Domain.Invitation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands
{
    /// <summary>
    /// Stateless apart from injected collaborators, so one instance can serve many commands; every
    /// handler reads and writes through the repository and query handlers rather than through
    /// fields of its own.
    /// </summary>
    public class InvitationCommandHandler : IInvitationCommandHandler
    {
        private readonly IInvitationRepository invitationRepository;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IInvitationQueryHandler invitationQueryHandler;
        private readonly IProgramRunQueryHandler programRunQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly EmailTemplate.Commands.IEmailTemplateCommandHandler emailTemplateCommandHandler;
        /// <summary>
        /// Sends the rendered emails; every send in this class sets the account's primary contact
        /// address as the reply-to.
        /// </summary>
        private readonly IEmailer emailer;
        /// <summary>
        /// Queues the run-process command that the process and reprocess handlers build, so the
        /// long chain of processing steps can run outside the request that accepted the invitation.
        /// </summary>
        private readonly IInvitationCommandEnqueuer invitationCommandEnqueuer;
        private readonly IClientCommandHandler clientCommandHandler;
        /// <summary>
        /// Creates the program run for invitations whose after-process location is ProgramRun; only
        /// the processing chain uses it.
        /// </summary>
        private readonly InvitationRemoteProgramRunFactory invitationRemoteProgramRunFactory;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IAppointmentQueryHandler appointmentQueryHandler;
        /// <summary>
        /// Turns the account's configured time zone id into a TimeZoneInfo, used only when an
        /// appointment time has to be written into an email.
        /// </summary>
        private readonly IIANATimeZones ianaTimeZones;
        private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
        private readonly IArticleQueryHandler articleQueryHandler;
        private readonly IClientArticleCommandHandler clientArticleCommandHandler;

        public InvitationCommandHandler(
            IInvitationRepository invitationRepository,
            IClientQueryHandler clientQueryHandler,
            IInvitationQueryHandler invitationQueryHandler,
            IProgramRunQueryHandler programRunQueryHandler,
            IAccountQueryHandler accountQueryHandler,
            EmailTemplate.Commands.IEmailTemplateCommandHandler emailTemplateCommandHandler,
            IEmailer emailer,
            IInvitationCommandEnqueuer invitationCommandEnqueuer,
            IClientCommandHandler clientCommandHandler,
            InvitationRemoteProgramRunFactory invitationRemoteProgramRunFactory,
            IProgramQueryHandler programQueryHandler,
            IAppointmentQueryHandler appointmentQueryHandler,
            IIANATimeZones ianaTimeZones,
            IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler,
            IArticleQueryHandler articleQueryHandler,
            IClientArticleCommandHandler clientArticleCommandHandler
        )
        {
            this.invitationRepository = invitationRepository;
            this.clientQueryHandler = clientQueryHandler;
            this.invitationQueryHandler = invitationQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.emailer = emailer;
            this.invitationCommandEnqueuer = invitationCommandEnqueuer;
            this.clientCommandHandler = clientCommandHandler;
            this.invitationRemoteProgramRunFactory = invitationRemoteProgramRunFactory;
            this.programQueryHandler = programQueryHandler;
            this.appointmentQueryHandler = appointmentQueryHandler;
            this.ianaTimeZones = ianaTimeZones;
            this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
            this.articleQueryHandler = articleQueryHandler;
            this.clientArticleCommandHandler = clientArticleCommandHandler;
        }
        
        /// <summary>
        /// Gate shared by both create handlers; it throws InvalidOperationException rather than
        /// returning a flag, so a caller proceeds only when every check passes.
        /// </summary>
        private async Task ValidateInvitationCreateLicenseAndSettingsAsync(
            string accountId,
            InvitationAfterProcessLocationEnum afterProcessLocation)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            
            AccountModel account = await accountQueryHandler.HandleAsync(
                    new AccountGetByIdQuery { Id = accountId }).ConfigureAwait(false);
            
            // An Inactive license blocks every invitation regardless of location; any other status
            // lets the checks continue.
            if (account.License.Status == AccountLicenseStatusEnum.Inactive)
                throw new InvalidOperationException(
                    $"Cannot create an invitation if the account license status is Inactive");

            // Only the Appointment location triggers the feature and setting checks; every other
            // location, AppointmentPaymentRequest included, passes once the license is not
            // Inactive.
            if (afterProcessLocation == InvitationAfterProcessLocationEnum.Appointment)
            {
                // A null feature list is handled the same as a list without the "appointment"
                // entry, so an account with no features is rejected here.
                if (account.License.FeatureIds == null ||
                    !account.License.FeatureIds.Contains("appointment"))
                {
                    throw new InvalidOperationException( 
                        $"Cannot create an invitation for appointment if " +
                                                         "the account license does not have the " +
                                                         "appointment feature");
                }
                
                AccountAppointmentSetting.Models.AccountAppointmentSettingModel appointmentSetting;
                try
                {
                    appointmentSetting = await accountAppointmentSettingQueryHandler.HandleAsync(
                            new AccountAppointmentSetting.Queries.AccountAppointmentSettingGetByIdQuery
                            {
                                Id = accountId
                            })
                        .ConfigureAwait(false);
                }
                catch(ObjectNotFoundException)
                {
                    // A missing appointment setting is folded into null so it fails with the same
                    // "not setup" message as a setting that exists but has CanAcceptAppointment
                    // false.
                    appointmentSetting = null;
                }

                if (appointmentSetting == null || !appointmentSetting.CanAcceptAppointment)
                {
                    throw new InvalidOperationException(
                        $"Cannot create an invitation for appointment if " +
                        $"the accountAppointmentSetting is not setup.");

                }

            }
        }

        /// <summary>
        /// Staff-side creation; returns the stored invitation after its email has been sent. The
        /// request's client may name an existing client by Id or describe a prospect, and the steps
        /// below may swap a prospect for an existing client with the same email.
        /// </summary>
        public async Task<InvitationModel> HandleAsync(
            InvitationCommand<InvitationCreateRequest> command, 
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            // Only the account id is required from the caller; the invitation id is generated
            // here, so any id supplied in the identifier is overwritten.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(InvitationIdentifier.AccountId));

            command.Identifier.Id = GuidId.GetNewId();

            if (command.Request.Client == null)
                throw new ArgumentNullException($"Client cannot be null");

            // Runs before any client lookup, so license and appointment-setting failures are
            // reported even when the client data is also invalid.
            await ValidateInvitationCreateLicenseAndSettingsAsync(
                    command.Identifier.AccountId,
                    command.Request.AfterProcessLocation)
                .ConfigureAwait(false);

            // When no client id is given but the prospect has an email, the email is normalized
            // and matched against existing clients, so inviting a known person by email attaches
            // the invitation to that client instead of creating a second prospect.
            if (command.Request.Client.Id == null)
            {
                if (!String.IsNullOrEmpty(command.Request.Client.Prospect?.Email))
                {
                    // The normalized form is written back into the request, so the prospect stored
                    // on the invitation and the duplicate check later both use the same spelling
                    // of the address.
                    command.Request.Client.Prospect.Email =
                        EmailValidator.NormalizeAndValidate(command.Request.Client.Prospect.Email,
                            nameof(InvitationClientProspectValueObject.Email));

                    ClientModel existingClient =
                        await GetClientByEmailAsync(command.Identifier.AccountId,
                            command.Request.Client.Prospect.Email, cancellationToken).ConfigureAwait(false);

                    if (existingClient != null)
                    {
                        // Replacing the whole client request drops the prospect data, so from here
                        // on this invitation behaves exactly as if the caller had passed the
                        // existing client's Id.
                        command.Request.Client = new InvitationClientCreateRequest
                        {
                            Id = existingClient.Id,
                            Prospect = null
                        };
                    }
                }
            }
            
            
            var invitationClient = new InvitationClientModel()
            {
                Id = command.Request.Client.Id,
                Prospect = command.Request.Client.Prospect
            };

            ClientModel client = null;
            ClientModel parentClient = null;

            // For an existing client, the parent link is copied from the stored client rather than
            // trusted from the request, which keeps ParentId consistent with the client record.
            if (invitationClient.Id != null)
            {
                client = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = invitationClient.Id
                }, CancellationToken.None).ConfigureAwait(false);
                
                invitationClient.ParentId = client.ParentId;

                // A client that already has a remote client cannot be invited again; the exception
                // carries the account and client ids in its data for the caller.
                if (client.RemoteClient != null)
                {
                    throw new ClientAlreadyLinkedException($"Client '{client.Id}' is already linked.")
                        .AddToData("AccountId", client.AccountId)
                        .AddToData("ClientId", client.Id);
                }
                    
                
                // A child client can only be invited once its parent is linked; the parent's
                // remote account id is kept on the invitation so processing can later check the
                // child goes to the same remote account.
                if (invitationClient.ParentId != null)
                {
                    parentClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                        {
                            AccountId = client.AccountId,
                            Id = client.ParentId
                        }, CancellationToken.None)
                        .ConfigureAwait(false);
                    
                    if(parentClient.RemoteClient == null)
                        throw new 
                            InvitationCannotCreateClientParentIsNotLinkedException
                                ("Cannot create an invitation for a child who's parent has not been linked");

                    invitationClient.ParentRemoteAccountId = parentClient.RemoteClient.AccountId;
                }
            }


            // Staff-created invitations always have CreatedByClient false, which later makes
            // SendEmailAsync choose the staff templates rather than the self-sign-up template.
            var aggregateRequest = new InvitationCreateForAggregateRequest
            {
                Client = invitationClient,
                RemoteShowProfessionalProducts = command.Request.RemoteShowProfessionalProducts,
                ProgramRun = command.Request.ProgramRun,
                Article = command.Request.Article,
                ReportProgramRunId = command.Request.ReportProgramRunId,
                AfterProcessLocation = command.Request.AfterProcessLocation,
                CreatedByClient = false,
                PaymentRequestAppointmentId = command.Request.PaymentRequestAppointmentId
            };
            
            // Built only so SetLastSentEmail can read the prospect email from the value-object
            // form of the client; the aggregate itself is constructed from the request below.
            var invitationClientValueObject = new InvitationClientValueObject(invitationClient);

            // Must run before the aggregate is constructed, because it fills LastSentEmail on the
            // request the aggregate is built from.
            SetLastSentEmail(client, parentClient, aggregateRequest, invitationClientValueObject);

            var aggregate = new InvitationAggregate(command.Identifier, aggregateRequest);

            // Runs after the aggregate exists so it can read the aggregate's account id and
            // client, and before insert so a duplicate never reaches the repository.
            await CheckForDuplicateInvitationsAsync(client, aggregate, cancellationToken).ConfigureAwait(false);

            // These lookups discard their results; each one only confirms, through whatever the
            // query handler raises, that a referenced report run, program, appointment or article
            // can be fetched before the invitation is stored.
            if (!String.IsNullOrEmpty(aggregate.ReportProgramRunId))
            {
                await programRunQueryHandler.HandleAsync(new ProgramRunGetByIdQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = aggregate.ReportProgramRunId
                }).ConfigureAwait(false);
            }

            if (!String.IsNullOrEmpty(aggregate.ProgramRun?.ProgramId))
            {
                await programQueryHandler.HandleAsync(new ProgramGetByIdWithCacheQuery
                {
                    Id = aggregate.ProgramRun.ProgramId
                }).ConfigureAwait(false);
            }

            if (!String.IsNullOrEmpty(aggregate.PaymentRequestAppointmentId))
            {
                await appointmentQueryHandler.HandleAsync(new AppointmentGetByIdQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = aggregate.PaymentRequestAppointmentId
                }).ConfigureAwait(false);
            }
            
            if (!String.IsNullOrEmpty(aggregate.Article?.ArticleId))
            {
                await articleQueryHandler.HandleAsync(new ArticleGetByIdQuery()
                {
                    Id = aggregate.Article.ArticleId
                }).ConfigureAwait(false);
            }

            // The invitation is stored before its email is sent, so an exception from sending
            // surfaces after the record already exists.
            InvitationModel result = await invitationRepository.InsertAsync(aggregate, command.CreatedByUserId,
                    cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            await SendEmailAsync(result, cancellationToken).ConfigureAwait(false);
            
            return result;
        }
        
        
        
        /// <summary>
        /// Picks the address the invitation email will go to and records it as LastSentEmail. For a
        /// child client the parent's contact email is used; for a top-level client its own; for a
        /// prospect the prospect email. The child branch relies on the create handler having loaded
        /// parentClient whenever client.ParentId is set.
        /// </summary>
        private static void SetLastSentEmail(
            ClientModel client,
            ClientModel parentClient,
            InvitationCreateForAggregateRequest aggregateRequest,
            InvitationClientValueObject invitationClientValueObject)
        {
            if (client != null)
            {
                if (client.ParentId != null)
                {
                    aggregateRequest.LastSentEmail = parentClient.ContactInfo.Email;
                }
                else
                {
                    aggregateRequest.LastSentEmail = client.ContactInfo.Email;
                }
            }
            else
            {
                aggregateRequest.LastSentEmail = invitationClientValueObject.Prospect.Email;
            }
        }

        /// <summary>
        /// Returns null when no client has the email, the single match when exactly one does, and
        /// throws when two or more share it, so an ambiguous email stops the invitation instead of
        /// picking one at random.
        /// </summary>
        private async Task<ClientModel> GetClientByEmailAsync(
            string accountId,
            string email,
            CancellationToken cancellationToken)
        {
            IEnumerable<ClientModel> allClients = (
                    await clientQueryHandler.HandleAsync(new ClientGetAllQuery
                    {
                        AccountId = accountId,
                        Email = email,
                        Paged = false
                    }, cancellationToken).ConfigureAwait(false))
                .Items;

            // Items can be null, which is handled the same as an empty result.
            if (allClients != null && allClients.Count() > 1)
            {
                throw new InvalidOperationException($"More than one client exist with the email '{email}'");
            }

            if (allClients != null && allClients.Count() == 1)
            {
                return allClients.Single();
            }

            return null;
        }
        
        /// <summary>
        /// Blocks a new invitation when an invitation in Pending or Completed status already exists
        /// for the same client id or the same email; invitations in any other status do not block.
        /// Both checks can run for one invitation, so a match on either is enough to throw.
        /// </summary>
        private async Task CheckForDuplicateInvitationsAsync(
            ClientModel client,
            InvitationAggregate aggregate,
            CancellationToken cancellationToken)
        {
            if (aggregate.Client.Id != null)
            {
                // Unpaged query across both statuses; only the first hit is reported in the
                // exception data, along with its id, account and status.
                IEnumerable<InvitationModel> invitations = (
                        await invitationQueryHandler.HandleAsync(new InvitationGetAllQuery
                        {
                            AccountId = aggregate.AccountId,
                            ClientId = aggregate.Client.Id,
                            Paged = false,
                            Statuses = new List<InvitationStatusEnum>
                            {
                                InvitationStatusEnum.Completed,
                                InvitationStatusEnum.Pending,
                            }
                        }, cancellationToken).ConfigureAwait(false))
                    .Items;

                if (invitations != null && invitations.Any())
                {
                    InvitationModel duplicate = invitations.First();

                    throw new InvitationForClientAlreadyExistException($"Invitation for client '{client.Id}' already exist.")
                        .AddToData("InvitationId", duplicate.Id)
                        .AddToData("AccountId", duplicate.AccountId)
                        .AddToData("InvitationStatus", duplicate.Status);
                }
            }

            // A prospect invitation is checked by the prospect email; an existing-client
            // invitation is checked by the client's stored contact email, which catches older
            // prospect invitations sent to that client's address before it became a client.
            string clientEmail = aggregate.Client.Id == null
                ? aggregate.Client.Prospect.Email
                : client?.ContactInfo?.Email;
            // A client without a contact email skips the email check and relies only on the
            // client-id check above.
            if (clientEmail != null)
            {
                IEnumerable<InvitationModel> invitations = (
                        await invitationQueryHandler.HandleAsync(new InvitationGetAllQuery
                        {
                            AccountId = aggregate.AccountId,
                            ProspectiveClientEmail = clientEmail,
                            Paged = false,
                            Statuses = new List<InvitationStatusEnum>
                            {
                                InvitationStatusEnum.Completed,
                                InvitationStatusEnum.Pending,
                            }
                        }, cancellationToken).ConfigureAwait(false)).Items;

                if (invitations != null && invitations.Any())
                {
                    InvitationModel duplicate = invitations.First();

                    throw new InvitationForClientAlreadyExistException($"Invitation for with email '{clientEmail}' already exist.")
                        .AddToData("InvitationId", duplicate.Id)
                        .AddToData("AccountId", duplicate.AccountId)
                        .AddToData("InvitationStatus", duplicate.Status);
                }
            }
            
        }
        

        /// <summary>
        /// Self-sign-up creation with no return value. It may create a new invitation, or instead
        /// re-send the pending invitation or send an "already linked" notice, so the caller cannot
        /// tell which of these happened.
        /// </summary>
        public async Task HandleAsync(InvitationCommand<InvitationCreateByClientRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(InvitationIdentifier.AccountId));

            command.Identifier.Id = GuidId.GetNewId();
            
            // Self-sign-up invitations are always for the Appointment location, so the appointment
            // feature and setting checks always apply here.
            await ValidateInvitationCreateLicenseAndSettingsAsync(
                command.Identifier.AccountId,
                InvitationAfterProcessLocationEnum.Appointment)
                .ConfigureAwait(false);
            
            
            // The account is fetched again because the validator does not return it; it is needed
            // later for template placeholders and reply-to.
            AccountModel account = await accountQueryHandler.HandleAsync(
                    new AccountGetByIdQuery {Id = command.Identifier.AccountId})
                .ConfigureAwait(false);


            // The normalized email is written back into the request so the prospect value object,
            // the client lookup, the stored prospect and LastSentEmail all share one form.
            command.Request.ClientProspect.Email =
                EmailValidator.NormalizeAndValidate(command.Request.ClientProspect?.Email,
                    nameof(InvitationClientProspectValueObject.Email));

            var cientProspect = new InvitationClientProspectValueObject(command.Request.ClientProspect);

            // Starts as a prospect invitation with no program run or report, marked
            // CreatedByClient; the branch below may turn it into an existing-client invitation.
            var aggregateRequest = new InvitationCreateForAggregateRequest
            {
                Client = new InvitationClientModel()
                {
                    Prospect = command.Request.ClientProspect
                },
                RemoteShowProfessionalProducts = false,
                ProgramRun = null,
                ReportProgramRunId = null,
                AfterProcessLocation = InvitationAfterProcessLocationEnum.Appointment,
                CreatedByClient = true
            };

            ClientModel existingClient = null;

            // Defaults to the prospect email; overwritten with the stored contact email when an
            // existing client matches.
            aggregateRequest.LastSentEmail = command.Request.ClientProspect?.Email;

            IEnumerable<ClientModel> allClients = (
                    await clientQueryHandler.HandleAsync(new ClientGetAllQuery
                    {
                        AccountId = command.Identifier.AccountId,
                        Email = cientProspect.Email,
                        Paged = false
                    }, cancellationToken).ConfigureAwait(false))
                .Items;


            // Same rule as GetClientByEmailAsync: zero matches keeps the prospect, one match
            // switches to that client, two or more throw.
            if (allClients != null && allClients.Count() > 1)
            {
                throw new InvalidOperationException($"More than one client exist with the email '{cientProspect.Email}'");
            }

            if (allClients != null && allClients.Count() == 1)
            {
                existingClient = allClients.Single();

                // Prospect data is dropped and ParentId is taken from the stored client, so a
                // matching child client keeps its parent link on the invitation.
                aggregateRequest.Client = new InvitationClientModel()
                {
                    Id = existingClient.Id,
                    ParentId = existingClient.ParentId,
                    Prospect = null
                };
                
                aggregateRequest.LastSentEmail = existingClient.ContactInfo.Email;
            }

            var aggregate = new InvitationAggregate(command.Identifier, aggregateRequest);

            // An Id on the aggregate's client means an existing client matched by email, so
            // existingClient is non-null in this branch.
            if (aggregate.Client.Id != null)
            {
                // A client already linked gets the "already linked" email and no invitation is
                // created.
                if (existingClient.RemoteClient != null)
                {
                    await SendSelfSignUpAlreadyLinkedInvitationEmailAsync(
                        existingClient,
                        account,
                        cancellationToken).ConfigureAwait(false);
                    return;
                }

                // Existing invitations in Pending or Completed status are reused instead of
                // creating another; two or more is treated as an inconsistent state and throws.
                IEnumerable<InvitationModel> existingInvitations = (
                        await invitationQueryHandler.HandleAsync(new InvitationGetAllQuery
                        {
                            AccountId = existingClient.AccountId,
                            ClientId = existingClient.Id,
                            Paged = false,
                            Statuses = new List<InvitationStatusEnum>
                            {
                                InvitationStatusEnum.Pending,
                                InvitationStatusEnum.Completed
                            }
                        }, cancellationToken).ConfigureAwait(false))
                    .Items;
                
                if (existingInvitations != null && existingInvitations.Any())
                {
                    if (existingInvitations.Count() > 1)
                    {
                        throw new InvalidOperationException(
                            $"There is more than one invitation for this client {existingClient.Id}");
                    }

                    InvitationModel invitation = existingInvitations.Single();

                    // A pending invitation has its self-sign-up email sent again with its existing
                    // URL, and the method stops without inserting.
                    if (invitation.Status == InvitationStatusEnum.Pending)
                    {
                        await SendSelfSignUpInvitationEmailAsync(invitation, account, cancellationToken)
                            .ConfigureAwait(false);
                        return;
                    }

                    // A completed invitation means the client already went through processing, so
                    // the "already linked" email is sent instead.
                    if (invitation.Status == InvitationStatusEnum.Completed)
                    {
                        await SendSelfSignUpAlreadyLinkedInvitationEmailAsync(
                            existingClient,
                            account,
                            cancellationToken).ConfigureAwait(false);
                        return;
                    }
                }
            }


            else
            {
                // Prospect path: the lookup is by prospect email, using the same rules as the
                // existing-client branch.
                IEnumerable<InvitationModel> existingInvitations = (
                        await invitationQueryHandler.HandleAsync(new InvitationGetAllQuery
                        {
                            AccountId = aggregate.AccountId,
                            ProspectiveClientEmail = aggregate.Client.Prospect.Email,
                            Paged = false,
                            Statuses = new List<InvitationStatusEnum>
                            {
                                InvitationStatusEnum.Completed,
                                InvitationStatusEnum.Pending,
                            }
                        }, cancellationToken).ConfigureAwait(false))
                    .Items;

                if (existingInvitations != null && existingInvitations.Any())
                {
                    if (existingInvitations.Count() > 1)
                    {
                        throw new InvalidOperationException(
                            $"There is more than one invitation for this client {aggregate.Client.Prospect.Email}");
                    }
                    
                    InvitationModel invitation = existingInvitations.Single();
                    
                    if (invitation.Status == InvitationStatusEnum.Pending)
                    {
                        await SendSelfSignUpInvitationEmailAsync(invitation, account, cancellationToken)
                            .ConfigureAwait(false);
                        return;
                    }

                    if (invitation.Status == InvitationStatusEnum.Completed)
                    {
                        // A completed prospect invitation has no client id of its own, so the
                        // client created or matched during processing is found through
                        // ProcessInfo.ClientId before sending the "already linked" email.
                        existingClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                        {
                            AccountId = account.Id,
                            Id = invitation.ProcessInfo.ClientId
                        }).ConfigureAwait(false);
                        
                        await SendSelfSignUpAlreadyLinkedInvitationEmailAsync(
                            existingClient,
                            account,
                            cancellationToken).ConfigureAwait(false);
                        return;
                    }

                }
            }


            // Reached only when no existing client is linked and no Pending or Completed
            // invitation was found for the client or email.
            InvitationModel model = await invitationRepository.InsertAsync(aggregate, command.CreatedByUserId,
                    cancellationToken: cancellationToken)
                .ConfigureAwait(false);
            
            await SendEmailAsync(model, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Revokes through the aggregate; the ETag is required so the load and update act on the
        /// version the caller saw. What revoking changes is decided by the aggregate's Apply.
        /// </summary>
        public async Task<InvitationModel> HandleAsync(
            InvitationCommand<InvitationRevokeRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(InvitationIdentifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(InvitationIdentifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(InvitationIdentifier.ETag));


            AggregateWithMetadata<InvitationAggregate> aggregate
                = await invitationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            
            aggregate.Aggregate.Apply(command.Request);

            return await invitationRepository.UpdateAsync(aggregate, command.CreatedByUserId
                , cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Re-sends the invitation email without changing the invitation; no ETag is needed because
        /// nothing is written.
        /// </summary>
        public async Task HandleAsync(
            InvitationCommand<InvitationResendRequest> command,
            CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(InvitationIdentifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(InvitationIdentifier.Id));

            InvitationModel model = await invitationQueryHandler.HandleAsync(new InvitationGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id
            })
                .ConfigureAwait(false);

            // Checked here as well as in SendEmailAsync; only Pending invitations can have their
            // email re-sent.
            if (model.Status != InvitationStatusEnum.Pending)
                throw new InvalidOperationException("Cannot resend invitation email if the invitation status is not Pending");

            await SendEmailAsync(model, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Chooses recipient and template for a Pending invitation. Self-sign-up invitations get
        /// the self-sign-up template. A child client's email goes to the parent, using the
        /// about-child template. Otherwise the email goes to the client, or to the prospect address
        /// when there is no client id.
        /// </summary>
        private async Task SendEmailAsync(
            InvitationModel invitation,
            CancellationToken cancellationToken = new CancellationToken())
        {

            if(invitation == null)
                throw new ArgumentNullException(nameof(invitation));
            
            if(invitation.Status != InvitationStatusEnum.Pending)
                throw new InvalidOperationException("Cannot send invitation email if the invitation status is not Pending");
            

            AccountModel account = await accountQueryHandler.HandleAsync(
                    new AccountGetByIdQuery {Id = invitation.AccountId}).ConfigureAwait(false);
            
            if (invitation.CreatedByClient)
            {
                await SendSelfSignUpInvitationEmailAsync(invitation, account,  cancellationToken).ConfigureAwait(false);
            }
            else
            {
                if (invitation.Client.ParentId != null)
                {
                    ClientModel client = await clientQueryHandler.HandleAsync(
                        new ClientGetByIdQuery { AccountId = invitation.AccountId, Id = invitation.Client.Id })
                        .ConfigureAwait(false);

                    ClientModel parentClient = await clientQueryHandler.HandleAsync(
                            new ClientGetByIdQuery { AccountId = invitation.AccountId, Id = invitation.Client.ParentId })
                        .ConfigureAwait(false);

                    string parentEmail = parentClient.ContactInfo.Email;

                    // When the parent is already linked, the email goes to the master client
                    // contact of the remote account it is linked to rather than the parent's
                    // locally stored address.
                    if (parentClient.RemoteClient != null)
                    {
                        AccountModel remoteAccountModel = await accountQueryHandler
                            .HandleAsync(new AccountGetByIdQuery { Id = parentClient.RemoteClient.AccountId })
                            .ConfigureAwait(false);

                        parentEmail = remoteAccountModel.MasterClientInfo.ContactInfo.Email;
                    }

                    await SendInvitationEmailAboutChildAsync(invitation, parentEmail, parentClient, client, account, cancellationToken)
                        .ConfigureAwait(false);
                }
                else
                {
                    // In this branch the variable holds the invitation's own client, which is
                    // passed to SendInvitationEmailAsync as its client argument; it stays null for
                    // a prospect.
                    ClientModel parentClient = null;

                    string email; 

                    if (invitation.Client.Id != null)
                    {
                        parentClient = await clientQueryHandler.HandleAsync(
                            new ClientGetByIdQuery { AccountId = invitation.AccountId, Id = invitation.Client.Id })
                            .ConfigureAwait(false);

                        email = parentClient.ContactInfo.Email;

                        // Same redirect as for a parent: a linked client is emailed at the remote
                        // account's master client contact address.
                        if (parentClient.RemoteClient != null)
                        {
                            AccountModel remoteAccountModel = await accountQueryHandler
                                .HandleAsync(new AccountGetByIdQuery { Id = parentClient.RemoteClient.AccountId })
                                .ConfigureAwait(false);

                            email = remoteAccountModel.MasterClientInfo.ContactInfo.Email;
                        }
                    }
                    else
                    {
                        email = invitation.Client.Prospect.Email;
                    }

                    await SendInvitationEmailAsync(invitation, email, parentClient, account, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Builds the self-sign-up email from the "invitationselfsignup" template. The recipient is
        /// the stored client's contact email when the invitation has a client id, else the prospect
        /// email; the invite URL comes from the synchronous URL query.
        /// </summary>
        private async Task SendSelfSignUpInvitationEmailAsync(
            InvitationModel invitation,
            AccountModel account,
           CancellationToken cancellationToken)
        {
            
            Invitation.Models.InvitationUrlModel inviteUrl = invitationQueryHandler.Handle(
                new InvitationGetUrlQuery { AccountId = invitation.AccountId, Id= invitation.Id});
            
            ClientModel client = null;
            
            if (invitation.Client.Id != null)
            {
                client = await clientQueryHandler.HandleAsync(
                    new ClientGetByIdQuery
                    {
                        AccountId = invitation.AccountId,
                        Id = invitation.Client.Id
                    }).ConfigureAwait(false);
            }

            string clientEmail;
            if (client == null)
            {
                clientEmail = invitation.Client.Prospect.Email;
            }
            else
            {
                clientEmail = client.ContactInfo.Email;
            }
            
            PopulatedEmailTemplateModel emailTemplateModel =
                await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand
                    <EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("invitationselfsignup"),
                        new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = GetSelfSignUpInvitationEmailPlaceholderDictionary(invitation, client,
                                account,
                                inviteUrl.Url)
                        }), cancellationToken).ConfigureAwait(false);
            
            await emailer.SendAsync(new EmailSendRequestModel
            {
                Body = emailTemplateModel.Body,
                To = new[] { clientEmail },
                Subject = emailTemplateModel.Subject,
                DebugText = "invitationselfsignup",
                ReplyTo = AccountPrimaryContactEmailGetter.GetEmail(account)
            }, cancellationToken).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Sends the "invitationselfsignupalreadylinked" template. The recipient is the client's
        /// own contact email, or the remote account's master client contact email when the client
        /// is linked.
        /// </summary>
        private async Task SendSelfSignUpAlreadyLinkedInvitationEmailAsync(
            ClientModel client,
            AccountModel account,
            CancellationToken cancellationToken)
        {
            string emailAccount = client.ContactInfo.Email;

            if (client.RemoteClient != null)
            {
                AccountModel remoteAccount = await accountQueryHandler.HandleAsync(
                    new AccountGetByIdQuery { Id = client.RemoteClient.AccountId }).ConfigureAwait(false);
                emailAccount = remoteAccount.MasterClientInfo.ContactInfo.Email;
            }

            PopulatedEmailTemplateModel emailTemplateModel =
                await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand
                    <EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("invitationselfsignupalreadylinked"),
                        new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = GetSelfSignUpAlreadyLinkedInvitationEmailPlaceholderDictionary(
                                client, account)
                        }), cancellationToken).ConfigureAwait(false);

            await emailer.SendAsync(new EmailSendRequestModel
            {
                Body = emailTemplateModel.Body,
                To = new[] { emailAccount },
                Subject = emailTemplateModel.Subject,
                DebugText = "invitationselfsignupalreadylinked",
                ReplyTo = AccountPrimaryContactEmailGetter.GetEmail(account)
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Fills the self-sign-up template placeholders; a null client means a prospect, whose
        /// short name is taken from the prospect data instead.
        /// </summary>
        private static Dictionary<string, string> GetSelfSignUpInvitationEmailPlaceholderDictionary(
            InvitationModel invitation,
            ClientModel client, 
            AccountModel account,
            string inviteUrl)
        {
            string clientName;

            if (client == null)
            {
                clientName = invitation.Client.Prospect.Name.ToShort();
            }
            else
            {
                clientName = client.PersonInfo.Name.ToShort();
            }
            return new Dictionary<string, string>
            {
                {"inviteurl", inviteUrl},
                {"wpname", account.MasterClientInfo.PersonInfo.Name.ToLong()},
                {"clientname", clientName},
                {"wpcontactinfo", AccountContactInfoEmailSignatureGenerator.Generate(account)},
            };
        }

        /// <summary>
        /// Same placeholders as the self-sign-up email minus the invite URL, since this email does
        /// not point to an invitation.
        /// </summary>
        private static Dictionary<string, string> GetSelfSignUpAlreadyLinkedInvitationEmailPlaceholderDictionary(
            ClientModel client,AccountModel account)
        {
            return new Dictionary<string, string>
            {
                {"wpname", account.MasterClientInfo.PersonInfo.Name.ToLong()},
                {"clientname", client.PersonInfo.Name.ToShort()},
                {"wpcontactinfo", AccountContactInfoEmailSignatureGenerator.Generate(account)},
            };
        }

        /// <summary>
        /// Sends a staff invitation to a top-level client or prospect. For
        /// AppointmentPaymentRequest it loads the appointment and converts the account's time zone
        /// so the appointment time can be shown; other locations pass nulls and the placeholder
        /// builder skips those keys.
        /// </summary>
        private async Task SendInvitationEmailAsync(InvitationModel invitation,
            string email,
            ClientModel client,
            AccountModel account,
            CancellationToken cancellationToken)
        {
            Invitation.Models.InvitationUrlModel inviteUrl = invitationQueryHandler.Handle(
                new InvitationGetUrlQuery { AccountId = invitation.AccountId, Id = invitation.Id});
            
            
            AppointmentWithDetailsModel appointmentWithDetails = null;
            TimeZoneInfo windowsTimeZone = null;
                    
            if (invitation.AfterProcessLocation == InvitationAfterProcessLocationEnum.AppointmentPaymentRequest)
            {
                appointmentWithDetails = await appointmentQueryHandler.HandleAsync(new AppointmentGetByIdWithDetailsQuery
                {
                    AccountId = account.Id,
                    Id = invitation.PaymentRequestAppointmentId
                }).ConfigureAwait(false);

                string timeZoneId = account.Settings?.TimeZoneId;

                // The appointment time cannot be formatted without a zone, so a missing or empty
                // account time zone id stops the email here, after the appointment has been
                // loaded.
                if (String.IsNullOrEmpty(timeZoneId))
                    throw new InvalidOperationException(
                        "Cannot send appointment email without timeZoneId");

                windowsTimeZone = ianaTimeZones.GetWindowsTimeZone(timeZoneId);
            }
            
            // The template id doubles as the DebugText of the send request; an unknown location
            // throws before any template is rendered.
            string emailTemplateId = GetInvitationEmailTemplateId(invitation.AfterProcessLocation);

            ArticleWithoutBodyModel article = null;

            if (invitation.Article?.ArticleId != null)
            {
                // A deleted or missing article does not block the email; article stays null and
                // the "articletitle" placeholder is simply left out.
                try
                {
                    article = await articleQueryHandler.HandleAsync(new ArticleGetByIdWithoutBodyQuery
                    {
                        Id = invitation.Article.ArticleId
                    }).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                }
            }
            
            PopulatedEmailTemplateModel emailTemplateModel =
                await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand
                    <EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier(emailTemplateId),
                        new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = GetInvitationEmailPlaceholderDictionary(invitation, client, account,
                                inviteUrl.Url, appointmentWithDetails, windowsTimeZone, article)
                        }), cancellationToken).ConfigureAwait(false);
            
            await emailer.SendAsync(new EmailSendRequestModel
            {
                Body = emailTemplateModel.Body,
                To = new[] { email },
                Subject = emailTemplateModel.Subject,
                DebugText = emailTemplateId,
                ReplyTo = AccountPrimaryContactEmailGetter.GetEmail(account)
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Maps each after-process location to its template id for emails sent straight to the
        /// invitee; for example, Report yields "invitationreport". Any value outside the six
        /// handled cases throws InvalidOperationException.
        /// </summary>
        private string GetInvitationEmailTemplateId(InvitationAfterProcessLocationEnum afterProcessLocation)
        {
            switch (afterProcessLocation)
            {
                case InvitationAfterProcessLocationEnum.ProgramRun:
                    return "invitationscan";

                case InvitationAfterProcessLocationEnum.Appointment:
                    return "invitationappointment";

                case InvitationAfterProcessLocationEnum.Client:
                    return "invitationconnect";

                case InvitationAfterProcessLocationEnum.Report:
                    return "invitationreport";
                    
                case InvitationAfterProcessLocationEnum.AppointmentPaymentRequest:
                    return "invitationappointmentpaymentrequest";
                    
                case InvitationAfterProcessLocationEnum.Article:
                    return "invitationclientarticle";

                default:
                    throw new InvalidOperationException($"Unknown {nameof(InvitationModel.AfterProcessLocation)} {afterProcessLocation}");
            }
        }
        /// <summary>
        /// Same mapping for emails sent to a parent about a child client; each id is the direct
        /// template's id with "aboutchild" appended, so Report yields "invitationreportaboutchild".
        /// </summary>
        private string GetInvitationAboutClientEmailTemplateId(InvitationAfterProcessLocationEnum afterProcessLocation)
        {
            switch (afterProcessLocation)
            {
                case InvitationAfterProcessLocationEnum.ProgramRun:
                    return "invitationscanaboutchild";

                case InvitationAfterProcessLocationEnum.Appointment:
                    return "invitationappointmentaboutchild";

                case InvitationAfterProcessLocationEnum.Client:
                    return "invitationconnectaboutchild";

                case InvitationAfterProcessLocationEnum.Report:
                    return "invitationreportaboutchild";
                    
                case InvitationAfterProcessLocationEnum.AppointmentPaymentRequest:
                    return "invitationappointmentpaymentrequestaboutchild";
                    
                case InvitationAfterProcessLocationEnum.Article:
                    return "invitationclientarticleaboutchild";

                default:
                    throw new InvalidOperationException($"Unknown {nameof(InvitationModel.AfterProcessLocation)} {afterProcessLocation}");
            }
        }

        /// <summary>
        /// Builds the placeholder map for the direct templates. The four base keys are always
        /// present; appointment keys are added only when an appointment was loaded, and article
        /// keys only when the invitation carries an article.
        /// </summary>
        private static Dictionary<string, string> GetInvitationEmailPlaceholderDictionary(
            InvitationModel invitation, 
            ClientModel client, 
            AccountModel account,
            string inviteUrl,
            AppointmentWithDetailsModel appointmentWithDetails,
            TimeZoneInfo windowsTimeZone,
            ArticleWithoutBodyModel article)
        {

            string clientName;

            // Prospect invitations take the name from the prospect; otherwise the client argument
            // must be non-null, which SendEmailAsync ensures by loading it whenever Client.Id is
            // set.
            if (invitation.Client.Id == null)
            {
                clientName = invitation.Client.Prospect.Name.ToShort();
            }
            else
            {
                clientName = client.PersonInfo.Name.ToShort();
            }
            
            var placeholderDictionary = new Dictionary<string, string>
            {
                {"inviteurl", inviteUrl},
                {"wpname", account.MasterClientInfo.PersonInfo.Name.ToLong()},
                {"clientname", clientName},
                {"wpcontactinfo", AccountContactInfoEmailSignatureGenerator.Generate(account)},
            };

            if (appointmentWithDetails != null)
            {
                placeholderDictionary.Add("appointmenttype", appointmentWithDetails.Type.Name);
                // The UTC-based start date is converted into the account's zone and formatted as
                // abbreviated weekday, month, two-digit day, 12-hour time and AM/PM marker,
                // followed by the zone's Id in parentheses.
                placeholderDictionary.Add("appointmentdateandtime", $"{TimeZoneConverter.ConvertToLocal(appointmentWithDetails.Appointment.StartDate, windowsTimeZone).ToString(@"ddd, MMM dd hh:mm tt")} ({windowsTimeZone.Id})");
            }
            
            // "message" is added even when the article lookup failed; only "articletitle" depends
            // on the article having been found with a non-empty name.
            if (invitation.Article != null)
            {
                placeholderDictionary.Add("message", invitation.Article.Message);

                if (!String.IsNullOrEmpty(article?.Name))
                {
                    placeholderDictionary.Add("articletitle", article.Name);
                }
            }

            return placeholderDictionary;

        }
        
        /// <summary>
        /// About-child variant: "clientname" is the parent's short name, and "childclientname"
        /// carries the child's, so the template can address the parent about the child; the
        /// appointment and article keys follow the same rules as the direct variant.
        /// </summary>
        private static Dictionary<string, string> GetInvitationEmailAboutChildPlaceholderDictionary(
            InvitationModel invitation, 
            ClientModel parentClient,
            ClientModel client,
            AccountModel account,
            string inviteUrl,
            AppointmentWithDetailsModel appointmentWithDetails,
            TimeZoneInfo windowsTimeZone,
            ArticleWithoutBodyModel article)
        {
            var placeholderDictionary = new Dictionary<string, string>
            {
                {"inviteurl", inviteUrl},
                {"wpname", account.MasterClientInfo.PersonInfo.Name.ToLong()},
                {"clientname", parentClient.PersonInfo.Name.ToShort()},
                {"childclientname", client.PersonInfo.Name.ToShort()},
                {"wpcontactinfo", AccountContactInfoEmailSignatureGenerator.Generate(account)},
            };

            if (appointmentWithDetails != null)
            {
                placeholderDictionary.Add("appointmenttype", appointmentWithDetails.Type.Name);
                placeholderDictionary.Add("appointmentdateandtime", $"{TimeZoneConverter.ConvertToLocal(appointmentWithDetails.Appointment.StartDate, windowsTimeZone).ToString(@"ddd, MMM dd hh:mm tt")} ({windowsTimeZone.Id})");
            }

            if (invitation.Article != null)
            {
                placeholderDictionary.Add("message", invitation.Article.Message);
                if (!String.IsNullOrEmpty(article?.Name))
                {
                    placeholderDictionary.Add("articletitle", article.Name);
                }
            }

            return placeholderDictionary;
        }
        
        /// <summary>
        /// Mirrors SendInvitationEmailAsync for a child client: the email goes to the address
        /// resolved for the parent, and the about-child template id and placeholder map are used.
        /// </summary>
        private async Task SendInvitationEmailAboutChildAsync(InvitationModel invitation,
            string email,
            ClientModel parentClient,
            ClientModel client,
            AccountModel account,
            CancellationToken cancellationToken)
        {
            Invitation.Models.InvitationUrlModel inviteUrl = invitationQueryHandler.Handle(
                new InvitationGetUrlQuery { AccountId = invitation.AccountId, Id = invitation.Id});
            
            AppointmentWithDetailsModel appointmentWithDetails = null;
            TimeZoneInfo windowsTimeZone = null;

            if (invitation.AfterProcessLocation == InvitationAfterProcessLocationEnum.AppointmentPaymentRequest)
            {
                appointmentWithDetails = await appointmentQueryHandler.HandleAsync(new AppointmentGetByIdWithDetailsQuery
                {
                    AccountId = account.Id,
                    Id = invitation.PaymentRequestAppointmentId
                }).ConfigureAwait(false);

                string timeZoneId = account.Settings?.TimeZoneId;

                if (String.IsNullOrEmpty(timeZoneId))
                    throw new InvalidOperationException(
                        "Cannot send appointment email without timeZoneId");

                windowsTimeZone = ianaTimeZones.GetWindowsTimeZone(timeZoneId);
            }
            
            string emailTemplateId = GetInvitationAboutClientEmailTemplateId(invitation.AfterProcessLocation);
            
            ArticleWithoutBodyModel article = null;

            if (invitation.Article?.ArticleId != null)
            {
                try
                {
                    article = await articleQueryHandler.HandleAsync(new ArticleGetByIdWithoutBodyQuery
                    {
                        Id = invitation.Article.ArticleId
                    }).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                }
            }
            
            PopulatedEmailTemplateModel emailTemplateModel =
                await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand
                    <EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier(emailTemplateId),
                        new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = GetInvitationEmailAboutChildPlaceholderDictionary(
                                invitation, parentClient, client,account,
                                inviteUrl.Url, appointmentWithDetails, windowsTimeZone, article)
                        }), cancellationToken).ConfigureAwait(false);
            
            await emailer.SendAsync(new EmailSendRequestModel
            {
                Body = emailTemplateModel.Body,
                To = new[] { email },
                Subject = emailTemplateModel.Subject,
                DebugText = emailTemplateId,
                ReplyTo = AccountPrimaryContactEmailGetter.GetEmail(account)
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Records acceptance of an invitation by a remote account, optionally naming a remote
        /// child client. Validates the relationship between the local client, its parent and the
        /// remote account, rejects a remote client already linked to another local client, saves
        /// the change and optionally enqueues the run-process command that does the linking work.
        /// </summary>
        public async Task<InvitationModel> HandleAsync(
            InvitationCommand<InvitationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(InvitationIdentifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(InvitationIdentifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(InvitationIdentifier.ETag));
            RequiredStringValidator.Validate(command.Request.RemoteAccountId, nameof(InvitationProcessRequest.RemoteAccountId));

            // Loaded first with the caller's ETag; the same loaded aggregate is the one updated at
            // the end, so any concurrent change made in between shows up when saving.
            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            
            // The result is discarded; the call only contributes whatever checks the account query
            // performs on the remote account id.
            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Request.RemoteAccountId })
                .ConfigureAwait(false);

            // An empty remote child id is folded into null, so every later null test and the "??
            // "1"" fallback treat "" exactly like an absent id.
            if (String.IsNullOrEmpty(command.Request.RemoteChildClientId))
            {
                command.Request.RemoteChildClientId = null;
            }
            
            if (command.Request.RemoteChildClientId != null)
            {
                ClientModel remoteChildClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = command.Request.RemoteAccountId,
                    Id = command.Request.RemoteChildClientId
                }).ConfigureAwait(false);

                // A named remote child must sit directly under the client with id "1" in the
                // remote account; any other parent, including none, is rejected.
                if (remoteChildClient.ParentId != "1")
                {
                    throw new InvalidOperationException(
                        $"Remote child client must be a child of the master child in the remote account.");
                }
            }

            ClientModel client;

            // A prospect invitation that has no client yet yields not-found, which becomes null
            // and sends validation to the prospect branch further down.
            try
            {
                client = await invitationQueryHandler.HandleAsync(new InvitationGetClientQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = command.Identifier.Id
                }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                client = null;
            }

            if (client != null)
            {
                // A top-level local client can only be linked to the remote id "1", so naming a
                // remote child for it is rejected.
                if (client.ParentId == null && command.Request.RemoteChildClientId != null)
                {
                    throw new InvalidOperationException(
                        $"Cannot process an invitation with a non-child client and a remote child client.");
                }
                
                
                if (client.RemoteClient != null)
                {
                    // An already linked client may only be processed again for the same target.
                    // With no remote child id the expected remote id is "1": a client linked to
                    // the same account but under id "7" would throw here.
                    if (client.RemoteClient.AccountId != command.Request.RemoteAccountId
                        || client.RemoteClient.Id != (command.Request.RemoteChildClientId ?? "1"))
                    {
                        throw new InvalidOperationException(
                            $"Cannot process an invitation when the client {client.AccountId}.{client.Id} is already linked to a different remote client.");
                    }

                }
                // A child client requires its parent to be linked already, and to the same remote
                // account the invitation is being accepted for.
                if (client.ParentId != null)
                {
                    ClientModel parentRemoteClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                    {
                        AccountId = client.AccountId,
                        Id = client.ParentId
                    }).ConfigureAwait(false);

                    if (parentRemoteClient.RemoteClient == null)
                    {
                        throw new InvalidOperationException(
                            $"Cannot process an inviation for a child who's parent has not been linked.");
                    }

                    if (parentRemoteClient.RemoteClient.AccountId != command.Request.RemoteAccountId)
                    {
                        throw new InvalidOperationException(
                            $"Cannot process an inviation for a child who's parent is linked to a different account.");
                    }
                }

                // Only the client's active invitation may be processed; if the query returns a
                // different invitation id, this command refers to a stale one.
                InvitationModel result = await invitationQueryHandler.HandleAsync(
                    new InvitationGetByClientIdQuery
                    {
                        AccountId = client.AccountId,
                        ClientId = client.Id
                    }).ConfigureAwait(false);
                    

                if (result.Id != command.Identifier.Id)
                {
                    throw new InvalidOperationException(
                        $"{command.Identifier.Id} is not the active invitation for client {client.AccountId}.{client.Id}. " +
                        $"Invitation {result.Id} is the active one.");
                }
            }
            else if (aggregateWithMetadata.Aggregate.Client?.Prospect != null
                     && command.Request.RemoteChildClientId != null)
            {
                throw new InvalidOperationException(
                    $"Cannot process an invitation with a non-child client and a remote child client.");
                
                    
            }

            // Checks that the remote target, either the named child or "1", is not already linked
            // to some other local client. A successful lookup means it is taken and throws; the
            // not-found case is the expected outcome and is swallowed. A child invitation with no
            // remote child id skips this, since its remote child is created later.
            if (command.Request.RemoteChildClientId != null
                || aggregateWithMetadata.Aggregate.Client?.ParentId == null)
            {
                try
                {
                    
                    string remoteClientId = command.Request.RemoteChildClientId ?? "1";

                    ClientModel clientByRemoteClient = await clientQueryHandler.HandleAsync(
                        new ClientGetByRemoteClientQuery
                        {
                            AccountId = command.Identifier.AccountId,
                            RemoteAccountId = command.Request.RemoteAccountId,
                            RemoteId = remoteClientId
                        }, cancellationToken).ConfigureAwait(false);

                    throw new InvalidOperationException(
                        $"Cannot process an invitation with a remote client ({command.Request.RemoteAccountId}.{remoteClientId}) " +
                        $"if that remote client is already link to another client ({clientByRemoteClient.Id}) in the account ({command.Identifier.AccountId}).");
                }
                catch (ObjectNotFoundException)
                {
                    //intentional
                }
            }
            

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            InvitationModel model = await invitationRepository.UpdateAsync(aggregateWithMetadata,
                    command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            // The identifier carries the ETag returned by the update, which the run-process
            // handler compares before starting; a command built from the incoming ETag would be
            // rejected there.
            var invitationRunProcessCommand = new InvitationCommand<InvitationRunProcessRequest>(
                new InvitationIdentifier(model.AccountId, model.Id, model.ETag),
                new InvitationRunProcessRequest(), command.CreatedByUserId);
            // Without Enqueue the invitation is saved as accepted but no processing is queued;
            // something else must send the run-process command.
            if (command.Request.Enqueue)
            {
                await invitationCommandEnqueuer.EnqueueAsync(invitationRunProcessCommand, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Resets an invitation for another processing run through the aggregate, then queues the
        /// run-process command under the same ETag rule as the process handler.
        /// </summary>
        public async Task<InvitationModel> HandleAsync(
            InvitationCommand<InvitationReprocessRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(InvitationIdentifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(InvitationIdentifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(InvitationIdentifier.ETag));

            
            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);


            InvitationModel model = await invitationRepository.UpdateAsync(aggregateWithMetadata,
                    command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            var invitationRunProcessCommand = new InvitationCommand<InvitationRunProcessRequest>(
                new InvitationIdentifier(model.AccountId, model.Id, model.ETag),
                new InvitationRunProcessRequest(), command.CreatedByUserId);
            if (command.Request.Enqueue)
            {
                await invitationCommandEnqueuer.EnqueueAsync(invitationRunProcessCommand, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }
        
        /// <summary>
        /// Runs the processing chain. Only the ETag is validated up front; it must match the stored
        /// invitation, so a command queued before a later change is refused. The steps run in a
        /// fixed order and each passes its saved model, with the new ETag, to the next.
        /// </summary>
        public async Task HandleAsync(InvitationCommand<InvitationRunProcessRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));
            
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(InvitationIdentifier.ETag));

            InvitationModel model = await invitationQueryHandler.HandleAsync(
                new InvitationGetByIdQuery { AccountId = command.Identifier.AccountId, Id = command.Identifier.Id })
                .ConfigureAwait(false);

            // Fails before any state is touched, so a stale queued command neither starts
            // processing nor records an error.
            if (model.ETag != command.Identifier.ETag)
                throw new OptimisticConcurrencyException(
                    $"Unable to load 'accounts.{command.Identifier.AccountId}.invitations.{command.Identifier.Id}' etag does not match");

            // Runs outside the try, so a failure to mark processing as started is thrown to the
            // caller rather than recorded as a processing error.
            model = await ProcessStartAsync(model, cancellationToken).ConfigureAwait(false);

            try
            {
                // Order matters: the client must be set before a remote child can be created, the
                // link needs both, and the program run and client article need the local client id
                // set earlier. The program run step runs before the article step.
                model = await ProcessSetupClientAsync(model, cancellationToken)
                    .ConfigureAwait(false);

                model = await ProcessSetupRemoteChildClientAsync(model, cancellationToken)
                    .ConfigureAwait(false);

                model = await ProcessLinkClientAsync(model, cancellationToken)
                    .ConfigureAwait(false);

                model = await ProcessCreateProgramRunAsync(model, cancellationToken)
                    .ConfigureAwait(false);

                model = await ProcessCreateArticleAsync(model, cancellationToken)
                    .ConfigureAwait(false);

                await ProcessCompletedAsync(model, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await ProcessErrorAsync(
                        new InvitationIdentifier(command.Identifier.AccountId, command.Identifier.Id),
                        ex, cancellationToken)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads with the model's ETag, marks processing as started and returns the saved model so
        /// the next step starts from the new ETag.
        /// </summary>
        private async Task<InvitationModel> ProcessStartAsync(
            InvitationModel model, 
            CancellationToken cancellationToken)
        {
            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(
                    new InvitationIdentifier(model.AccountId, model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);
            
            aggregateWithMetadata.Aggregate.Apply(new InvitationProcessInfoStartProcessingRequest());
            
            model = await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
            
            return model;
        }

        /// <summary>
        /// Decides the local client the invitation will be linked to; skipped when ProcessInfo
        /// already has one. An invitation for an existing client uses it and its parent. A prospect
        /// invitation matches or creates a local client from the remote account's client "1".
        /// </summary>
        private async Task<InvitationModel> ProcessSetupClientAsync(
            InvitationModel model, CancellationToken cancellationToken)
        {
            if (model.ProcessInfo.ClientId != null)
                return model;

            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(
                    new InvitationIdentifier(model.AccountId, model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);
            
            var request = new  InvitationProcessInfoSetClientRequest()
            {
                ClientId = null,
                ParentClientId = null
            };
            
            if (model.Client.Id == null)
            {
                // The remote account's client "1" supplies the email used for matching and, if no
                // match exists, the person and contact info of the new local client.
                ClientModel remoteClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = model.ProcessInfo.RemoteAccountId,
                    Id = "1"
                }).ConfigureAwait(false);

                ClientModel existingClient;
                
                try
                {
                    existingClient = await clientQueryHandler.HandleAsync(new ClientGetByEmailQuery
                    {
                        AccountId = model.AccountId,
                        Email = remoteClient.ContactInfo.Email
                    }).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    existingClient = null;
                }

                if (existingClient != null)
                {
                    // A matching local client that is unlinked, or already linked to the same
                    // remote account and id "1", is reused; a link to anything else throws.
                    if (existingClient.RemoteClient != null &&
                        (existingClient.RemoteClient.AccountId != model.ProcessInfo.RemoteAccountId
                        || existingClient.RemoteClient.Id != "1"))
                    {
                        throw new InvalidOperationException($"Client {existingClient.AccountId}.{existingClient.Id} " +
                                                            $"with email {existingClient.ContactInfo.Email} is already linked to a different client.");

                    }

                    request.ClientId = existingClient.Id;
                }
                else
                {
                    // The new local client is top-level and copies person and contact info from
                    // the remote client "1".
                    var clientCreateRequest = new ClientCreateRequest()
                    {
                        PersonInfo = remoteClient.PersonInfo,
                        ContactInfo = remoteClient.ContactInfo,
                        ParentId = null,
                        ReferredByClientId = null,
                    };
                    
                    var createCommand = new ClientCommand<ClientCreateRequest>
                        (new ClientIdentifier
                        {
                            AccountId = model.AccountId,
                        }, clientCreateRequest);

                    ClientModel createdClient = await clientCommandHandler.HandleAsync(createCommand)
                        .ConfigureAwait(false);
                    
                    request.ClientId = createdClient.Id;
                }
            }
            else
            {
                // The parent id is recorded only on this path; prospect invitations always end
                // with a null ParentClientId, so the remote child step skips them.
                request.ClientId = model.Client.Id;
                request.ParentClientId = model.Client.ParentId;
            }

            aggregateWithMetadata.Aggregate.Apply(request);

            model = await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return model;
        }
        
        /// <summary>
        /// For a child client, creates the matching client in the remote account under its client
        /// "1" and records its id. Skipped when a remote child id is already recorded, for example
        /// one given at acceptance time, or when there is no parent.
        /// </summary>
        private async Task<InvitationModel> ProcessSetupRemoteChildClientAsync(
            InvitationModel model, CancellationToken cancellationToken)
        {
            if (model.ProcessInfo.RemoteChildClientId != null)
                return model;
            
            if(model.ProcessInfo.ParentClientId == null)
                return model;
            
            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(
                        new InvitationIdentifier(model.AccountId, model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);
            
            ClientModel parentRemoteClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = model.AccountId,
                Id = model.ProcessInfo.ParentClientId
            }).ConfigureAwait(false);

            // The parent must already be linked to this invitation's remote account; otherwise the
            // new remote child would sit under an account the parent is not connected to.
            if (parentRemoteClient.RemoteClient == null
                || parentRemoteClient.RemoteClient.AccountId != model.ProcessInfo.RemoteAccountId)
            {
                throw new InvalidOperationException(
                    $"Cannot create remote child client if the parent is not link the remote account.");
            }
            
            // Despite its name, this holds the local client set in ProcessInfo.ClientId, the child
            // being invited; its person and contact info are copied into the new remote client.
            ClientModel remoteParentLocalClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = model.AccountId,
                Id = model.ProcessInfo.ClientId
            }).ConfigureAwait(false);
            
            var clientCreateRequest = new ClientCreateRequest()
            {
                PersonInfo = remoteParentLocalClient.PersonInfo,
                ContactInfo = remoteParentLocalClient.ContactInfo,
                ParentId = "1",
                ReferredByClientId = null
            };
                    
            var createCommand = new ClientCommand<ClientCreateRequest>
                (new ClientIdentifier
                {
                    AccountId = model.ProcessInfo.RemoteAccountId,
                }, clientCreateRequest);

            ClientModel createdClient = await clientCommandHandler.HandleAsync(createCommand)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(new InvitationProcessInfoSetRemoteChildClientIdRequest
            {
                RemoteChildClientId = createdClient.Id
            });

            model = await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return model;
        }
        
        /// <summary>
        /// Links the local client to the remote client: id "1" in the remote account, or the remote
        /// child id when one is recorded. Skipped once ProcessInfo.Linked is set.
        /// </summary>
        private async Task<InvitationModel> ProcessLinkClientAsync(
            InvitationModel model, CancellationToken cancellationToken)
        {
            if (model.ProcessInfo.Linked)
                return model;
            
            ClientModel client = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = model.AccountId,
                Id = model.ProcessInfo.ClientId
            }).ConfigureAwait(false);
            
            if (model.ProcessInfo.ParentClientId != null)
            {
                ClientModel parentClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = model.AccountId,
                    Id = model.ProcessInfo.ParentClientId
                }).ConfigureAwait(false);

                if (parentClient.RemoteClient == null
                    || parentClient.RemoteClient.AccountId != model.ProcessInfo.RemoteAccountId)
                {
                    throw new InvalidOperationException(
                        $"Cannot link child client if the parent is not link the remote account.");
                }
            }

            // A client linked to the exact same remote target passes and is not linked again; a
            // link to anything else throws.
            if (client.RemoteClient != null &&
                (client.RemoteClient.AccountId != model.ProcessInfo.RemoteAccountId
                 || client.RemoteClient.Id != (model.ProcessInfo.RemoteChildClientId ?? "1")))
            {
                throw new InvalidOperationException($"Client {client.AccountId}.{client.Id} is already linked to a different client.");
            }
            
            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(
                        new InvitationIdentifier(model.AccountId, model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);
            

            // Applied before the link command but saved after it, so if linking throws the Linked
            // flag is never persisted and a rerun tries the link again.
            aggregateWithMetadata.Aggregate.Apply(new InvitationProcessInfoLinkedRequest());

            if (client.RemoteClient == null)
            {
                await clientCommandHandler.HandleAsync(
                        new ClientCommand<ClientLinkRequest> (
                            new ClientIdentifier{AccountId = client.AccountId, Id = client.Id},
                            new ClientLinkRequest {
                                RemoteClient = new ClientRemoteClientForRequestModel
                                {
                                    AccountId = model.ProcessInfo.RemoteAccountId,
                                    Id = model.ProcessInfo.RemoteChildClientId ?? "1"
                                }
                            }))
                    .ConfigureAwait(false);
            }

            model = await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
            
            return model;
        }

        /// <summary>
        /// Creates the client article for Article invitations and records its id. A client article
        /// that already exists is accepted, so a rerun after a partial failure still records the
        /// id.
        /// </summary>
        private async Task<InvitationModel> ProcessCreateArticleAsync(
            InvitationModel model, CancellationToken cancellationToken)
        {
            if (model.AfterProcessLocation != InvitationAfterProcessLocationEnum.Article)
                return model;

            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(
                        new InvitationIdentifier(model.AccountId, model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);
            
            if (String.IsNullOrEmpty(aggregateWithMetadata.Aggregate.Article?.ArticleId))
            {
                throw new InvalidOperationException("Cannot create article if Article.ArticleId is not set.");
            }
            
            try
            { 
                // SendEmail is false, so creating the client article here sends no email of its
                // own.
                await clientArticleCommandHandler.HandleAsync(new ClientArticleCommand
                        <ClientArticleCreateRequest>(
                        new ClientArticleIdentifier
                        {
                            AccountId = aggregateWithMetadata.Aggregate.AccountId,
                        },
                        new ClientArticleCreateRequest
                        {
                            ArticleId = aggregateWithMetadata.Aggregate.Article.ArticleId,
                            ClientId = aggregateWithMetadata.Aggregate.ProcessInfo.ClientId,
                            Message = aggregateWithMetadata.Aggregate.Article.Message,
                            SendEmail = false
                        })).ConfigureAwait(false);
            }
            catch (ObjectAlreadyExistsException)
            {
                
            }

            // The recorded id is the client id and article id joined by a dot, so client "c1" and
            // article "a9" give "c1.a9".
            aggregateWithMetadata.Aggregate.Apply(new InvitationProcessInfoSetClientArticleIdRequest()
            {
                ClientArticleId = $"{aggregateWithMetadata.Aggregate.ProcessInfo.ClientId}.{aggregateWithMetadata.Aggregate.Article.ArticleId}"
            });
            
            model = await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return model;
            
        }

        /// <summary>
        /// Creates the program run only for ProgramRun invitations, and only once: a recorded
        /// ProgramRunId skips the step. A missing program id throws before the aggregate is loaded.
        /// </summary>
        private async Task<InvitationModel> ProcessCreateProgramRunAsync(
            InvitationModel model, CancellationToken cancellationToken)
        {
            if (model.AfterProcessLocation != InvitationAfterProcessLocationEnum.ProgramRun)
                return model;

            if (model.ProcessInfo.ProgramRunId != null)
                return model;

            if (String.IsNullOrEmpty(model.ProgramRun?.ProgramId))
            {
                throw new InvalidOperationException("Cannot create program run if ProgramRun.ProgramId is not set.");
            }

            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(
                        new InvitationIdentifier(model.AccountId, model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);

            // Created for the local client set earlier in ProcessInfo, so this step depends on
            // ProcessSetupClientAsync having run first.
            string programRunId = await invitationRemoteProgramRunFactory
                .CreateProgramRunAsync(model.AccountId, model.ProcessInfo.ClientId, model.ProgramRun,
                    cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(new InvitationProcessInfoSetProgramRunIdRequest()
            {
                ProgramRunId = programRunId
            });
            
            
            model = await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return model;

        }

        /// <summary>
        /// Marks processing as completed; skipped when it already is, so a rerun does not apply
        /// completion twice.
        /// </summary>
        private async Task<InvitationModel> ProcessCompletedAsync(InvitationModel model, CancellationToken cancellationToken)
        {
            if (model.ProcessInfo.Status == InvitationProcessInfoStatusEnum.Completed)
                return model;

            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(
                        new InvitationIdentifier(model.AccountId, model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);
            
            aggregateWithMetadata.Aggregate.Apply(new InvitationProcessInfoCompletedRequest());

            model = await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Records the failure on the invitation. The identifier built by the caller carries no
        /// ETag, and the exception itself is not rethrown from here.
        /// </summary>
        private async Task ProcessErrorAsync(
            InvitationIdentifier identifier, Exception exception, CancellationToken cancellationToken)
        {
            AggregateWithMetadata<InvitationAggregate> aggregateWithMetadata
                = await invitationRepository.LoadAsync(identifier, cancellationToken)
                    .ConfigureAwait(false);
            
            aggregateWithMetadata.Aggregate.Apply(
                new InvitationProcessInfoErrorRequest {Error = ExceptionToErrorConverter.Convert(exception, true)});
            
            await invitationRepository.UpdateAsync(aggregateWithMetadata, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
