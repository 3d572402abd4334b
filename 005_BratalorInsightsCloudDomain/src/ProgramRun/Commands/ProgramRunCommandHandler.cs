/*
 * Handles commands that change or act on program runs: archiving, creating, starting remotely,
 * marking complete, and sending invite, report and share-link emails. State changes follow one
 * pattern: load the aggregate from the repository, apply the request to it, then update. Remote
 * creation and remote start also mark the owning account's metrics dirty. The email paths read the
 * run through the reader and load the client, the client's parent and their linked accounts,
 * refusing the action when the matching remote account link is archived; they then fill a named
 * email template and send it through the emailer. When a run has a client parent, invites go to
 * the parent with a child-specific template; otherwise they go to the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands
{
    /// <summary>
    /// Each public HandleAsync overload is chosen by the request type inside
    /// ProgramRunCommand&lt;T&gt;. All dependencies arrive through the constructor and are held
    /// read-only, so the handler keeps no state between commands.
    /// </summary>
    public class ProgramRunCommandHandler : IProgramRunCommandHandler
    {
        private readonly IProgramRunRepository programRunRepository;
        private readonly IClientReader clientReader;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        private readonly IEmailer emailer;
        private readonly IAccountReader accountReader;
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;
        private readonly IProgramRunReader programRunReader;
        /// <summary>
        /// Encrypt is used when building report share-link URLs and Decrypt when a token comes
        /// back, so both directions of the report token go through this one object.
        /// </summary>
        private readonly ProgramRunReportTokenEncryptor programRunReportTokenEncryptor;
        private readonly IAccountMetricCommandHandler accountMetricCommandHandler;
        /// <summary>
        /// Builds the start and report URLs placed in invites; it is given the run, the sending
        /// account and the client parent, or null when there is none.
        /// </summary>
        private readonly ProgramRunInviteUrlGenerator programRunInviteUrlGenerator;
        /// <summary>
        /// Create-client requests are handed to this handler whole, with no extra checks here.
        /// </summary>
        private readonly ProgramRunClientCreateCommandHandler programRunClientCreateCommandHandler;
        /// <summary>
        /// In this class it is used only for the email-availability check during run creation.
        /// </summary>
        private readonly Queries.IProgramRunQueryHandler programRunQueryHandler;

        public ProgramRunCommandHandler(IProgramRunRepository programRunRepository, IClientReader clientReader, IEmailTemplateCommandHandler emailTemplateCommandHandler, IEmailer emailer, IAccountReader accountReader, ICustomerPortalConfiguration customerPortalConfiguration, IProgramRunReader programRunReader, ProgramRunReportTokenEncryptor programRunReportTokenEncryptor, IAccountMetricCommandHandler accountMetricCommandHandler, ProgramRunInviteUrlGenerator programRunInviteUrlGenerator, ProgramRunClientCreateCommandHandler programRunClientCreateCommandHandler, Queries.IProgramRunQueryHandler programRunQueryHandler)
        {
            this.programRunRepository = programRunRepository;
            this.clientReader = clientReader;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.emailer = emailer;
            this.accountReader = accountReader;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.programRunReader = programRunReader;
            this.programRunReportTokenEncryptor = programRunReportTokenEncryptor;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
            this.programRunInviteUrlGenerator = programRunInviteUrlGenerator;
            this.programRunClientCreateCommandHandler = programRunClientCreateCommandHandler;
            this.programRunQueryHandler = programRunQueryHandler;
        }

        /// <summary>
        /// Changes the archived state of a run. The ETag inside the identifier must be non-empty
        /// before anything is loaded, and the same identifier is what LoadAsync receives.
        /// </summary>
        public async Task<ProgramRunModel> HandleAsync(
            ProgramRunCommand<ProgramRunChangeArchivedRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await programRunRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            // Apply changes the loaded aggregate in memory; this handler saves nothing until
            // UpdateAsync, so an exception from Apply leaves no update written by this method.
            aggregate.Aggregate.Apply(command.Request);

            var programRun = await programRunRepository.UpdateAsync(aggregate, command.CreatedByUserId, cancellationToken:cancellationToken).ConfigureAwait(false);

            return programRun;
        }

        /// <summary>
        /// Resends the start invite for a remote run that has not started and is not archived.
        /// Unlike archiving, it reads the run model instead of loading the aggregate and writes no
        /// run state; it only repeats the link checks and sends the email.
        /// </summary>
        public async Task HandleAsync(
            ProgramRunCommand<ProgramRunResendInviteRequest> command,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var programRun = await programRunReader.HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // The three guards run in this order, so a run that is local, started and archived
            // reports only the first failure, the remote one.
            if (!programRun.Remote)
            {
                throw new InvalidOperationException("Cannot resend an invite if remote is false");
            }

            if (programRun.StartDate != null)
            {
                throw new InvalidOperationException("Cannot resend an invite if start date is set.");
            }

            if (programRun.Archived)
            {
                throw new InvalidOperationException("Cannot resend an invite if archived.");
            }

            ClientModel client = null;

            // A run may have no ClientId and hold a ProspectiveClient instead; client then stays
            // null and the name and email are taken from ProspectiveClient further down.
            if (programRun.ClientId != null)
            {
                client = await clientReader.HandleAsync(new Client.Queries.ClientGetByIdQuery
                {
                    AccountId = programRun.AccountId,
                    Id = programRun.ClientId
                }, cancellationToken).ConfigureAwait(false);
            }

            ClientModel parent = null;

            // The parent's linked account is searched for a RemoteAccounts entry whose Id equals
            // this account id. SingleOrDefault gives null when no entry matches, which lets the
            // resend go ahead, and throws if more than one entry matches.
            if (programRun.ClientParentId != null)
            {
                parent = await clientReader.HandleAsync(new Client.Queries.ClientGetByIdQuery
                {
                    AccountId = programRun.AccountId,
                    Id = programRun.ClientParentId
                }, cancellationToken).ConfigureAwait(false);

                var parentAccount = await accountReader
                    .HandleAsync(new AccountGetByIdQuery
                    {
                        Id = parent.RemoteClient.AccountId
                    }, cancellationToken).ConfigureAwait(false);

                var parentRemoteAccount = parentAccount
                    .RemoteAccounts?
                    .SingleOrDefault(r => r.Id == command.Identifier.AccountId);

                if (parentRemoteAccount != null && parentRemoteAccount.Archived)
                {
                    throw new ProgramRunCannotCreateAccountIsBlockedException($"Cannot create resend invite. Account {command.Identifier.AccountId} is blocked by Client's Parent remote account {parent.RemoteClient.AccountId}");
                }
            }

            // The sending account supplies the account name used in the template and is passed to
            // the URL generator.
            var account = await accountReader
                .HandleAsync(new AccountGetByIdQuery
                {
                    Id = programRun.AccountId
                }, cancellationToken).ConfigureAwait(false);

            // Same archived-link check, this time against the client's own linked account; a
            // client without RemoteClient, or no client at all, skips it.
            if (client?.RemoteClient != null)
            {
                var remoteAccount = await accountReader
                    .HandleAsync(new AccountGetByIdQuery
                    {
                        Id = client.RemoteClient.AccountId
                    }, cancellationToken).ConfigureAwait(false);

                var remoteAccountInvite = remoteAccount
                    .RemoteAccounts
                    ?.SingleOrDefault(r => r.Id == command.Identifier.AccountId);

                if (remoteAccountInvite != null && remoteAccountInvite.Archived)
                {
                    throw new ProgramRunCannotResendInviteAccountIsBlockedException($"Cannot resend invite. Account {command.Identifier.AccountId} is blocked by remote account {client.RemoteClient.AccountId}");
                }
            }

            // Example: a run created for a prospective client with no ClientId takes name and
            // email from ProspectiveClient; a run for a linked client uses its PersonInfo name and
            // its ContactInfo email, which is null when ContactInfo is null.
            PersonNameModel clientPersonName;
            string clientEmail;

            if (client != null)
            {
                clientPersonName = client.PersonInfo.Name;
                clientEmail = client.ContactInfo?.Email;
            }
            else
            {
                clientPersonName = programRun.ProspectiveClient.Name;
                clientEmail = programRun.ProspectiveClient.Email;
            }

            // When parent is non-null the invite is addressed to the parent, so clientEmail is
            // used only when there is no parent.
            await SendRemoteProgramRunInviteAsync(command.CreatedByUserId, clientPersonName, clientEmail, parent, programRun, account, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Throws when the run's StartDate is null and returns normally otherwise, giving callers a
        /// precondition check with no result value.
        /// </summary>
        public async Task ValidateHasStartedAsync(ProgramRunIdentifier identifier, CancellationToken cancellationToken = default)
        {
            var programRun = await programRunReader.HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = identifier.AccountId,
                Id = identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            if (programRun.StartDate == null)
                throw new InvalidOperationException($"Program Run {identifier.AccountId}.{identifier.Id} has not started.");
        }

        /// <summary>
        /// Creates a run, and for remote runs also performs the link checks, optionally emails a
        /// start invite and marks the account metrics dirty. The order matters: the prospective
        /// email is normalised before the aggregate is built, and the availability check and link
        /// checks all come before InsertAsync, so any of these failures aborts without a stored
        /// run.
        /// </summary>
        public async Task<ProgramRunModel> HandleAsync(
            ProgramRunCommand<ProgramRunCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            ClientModel client = null;

            if (command.Request.ClientId != null)
            {
                client = await clientReader.HandleAsync(new Client.Queries.ClientGetByIdQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = command.Request.ClientId
                }, cancellationToken).ConfigureAwait(false);
            }

            if (command.Request?.ProspectiveClient?.Email != null)
            {
                // The normalised value replaces the request's email in place, so both the
                // availability query and the aggregate see the same normalised form.
                command.Request.ProspectiveClient.Email = EmailValidator.NormalizeAndValidate(command.Request.ProspectiveClient.Email, nameof(command.Request.ProspectiveClient.Email));
            }

            // ClientParentId is always taken from the loaded client, overwriting whatever the
            // caller sent, and must be set before the aggregate constructor reads the request;
            // with no client it becomes null.
            command.Request.ClientParentId = client?.ParentId;
            var saveProgramRunAggregate = new ProgramRunAggregate(command.Identifier, command.Request);

            if (command.Request?.ProspectiveClient?.Email != null)
            {
                // When the email is taken, UsedAs says what holds it; it goes into the message and
                // also into the exception data under "UsedAs", so callers can branch on it without
                // parsing text.
                var emailAvailability = await programRunQueryHandler.HandleAsync(new ProgramRunGetEmailAvailableQuery(){Email = command.Request.ProspectiveClient.Email, AccountId = command.Identifier.AccountId}).ConfigureAwait(false);
                if (!emailAvailability.Available)
                {
                    var exception = new ProgramRunEmailInUseException($"Email {command.Request.ProspectiveClient.Email} is already in use as {emailAvailability.UsedAs.Value}");
                    exception.AddToData( "UsedAs", emailAvailability.UsedAs.Value.ToString());
                    throw exception;
                }
            }

            ClientModel parent = null;
            
            // Link checks run only for remote runs; local runs skip them and return straight after
            // insert.
            if (command.Request.Remote)
            {
                // A client whose Id or ParentId is the string "1" is refused for a remote run.
                if (client != null && (client.Id == "1" || client.ParentId == "1"))
                {
                    throw new InvalidOperationException("Cannot run remote on personal client. A personal client is the master client or one of his children.");
                }

                // A child client needs a parent with a linked remote account. The parent loaded
                // here is also handed to the invite, so for a child the start email goes to the
                // parent.
                if (client?.ParentId != null)
                {
                    parent = await clientReader.HandleAsync(new Client.Queries.ClientGetByIdQuery
                    {
                        AccountId = saveProgramRunAggregate.AccountId,
                        Id = client.ParentId
                    }, cancellationToken).ConfigureAwait(false);

                    // RemoteClient may be null or carry a null AccountId; either case throws
                    // before any account lookup.
                    if (parent.RemoteClient?.AccountId == null)
                    {
                        throw new ProgramRunCannotCreateClientParentIsNotLinkedException("Cannot run remote on a child who's parent has not been link");
                    }

                    var parentAccount = await accountReader
                        .HandleAsync(new AccountGetByIdQuery
                        {
                            Id = parent.RemoteClient.AccountId
                        }, cancellationToken).ConfigureAwait(false);

                    var parentRemoteAccount = parentAccount
                        .RemoteAccounts?
                        .SingleOrDefault(r => r.Id == command.Identifier.AccountId);

                    if (parentRemoteAccount != null && parentRemoteAccount.Archived)
                    {
                        throw new ProgramRunCannotCreateAccountIsBlockedException($"Cannot create run. Account {command.Identifier.AccountId} is blocked by Client's Parent remote account {parent.RemoteClient.AccountId}");
                    }
                }

                // Same archived-link check against the client's own remote account; for a
                // prospective client with no ClientId, client is null and both checks are skipped.
                if (client?.RemoteClient != null)
                {
                    var remoteAccount = await accountReader
                        .HandleAsync(new AccountGetByIdQuery
                        {
                            Id = client.RemoteClient.AccountId
                        }, cancellationToken).ConfigureAwait(false);

                    var remoteAccountInvite = remoteAccount
                        .RemoteAccounts?
                        .SingleOrDefault(r => r.Id == command.Identifier.AccountId);

                    if (remoteAccountInvite != null && remoteAccountInvite.Archived)
                    {
                        throw new ProgramRunCannotCreateAccountIsBlockedException($"Cannot create run. Account {command.Identifier.AccountId} is blocked by remote account {client.RemoteClient.AccountId}");
                    }
                }
            }

            // The insert returns the stored model, and Remote is read from that model rather than
            // from the request.
            var programRun = await programRunRepository.InsertAsync(saveProgramRunAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            if (!programRun.Remote)
            {
                return programRun;
            }

            // The account is loaded only after insert, because it is needed only for the invite
            // and for the metrics identifier.
            var account = await accountReader
                .HandleAsync(new AccountGetByIdQuery
                {
                    Id = programRun.AccountId
                }, cancellationToken).ConfigureAwait(false);

            PersonNameModel clientPersonName;
            string clientEmail;

            if (client != null)
            {
                clientPersonName = client.PersonInfo.Name;
                clientEmail = client.ContactInfo?.Email;
            }
            else
            {
                clientPersonName = command.Request.ProspectiveClient.Name;
                clientEmail = command.Request.ProspectiveClient.Email;
            }

            // With SendEmail false the remote run is still created and metrics are still marked
            // dirty; only the invite is skipped.
            if (command.Request.SendEmail)
            {
                await SendRemoteProgramRunInviteAsync(command.CreatedByUserId, clientPersonName, clientEmail, parent, programRun, account, cancellationToken).ConfigureAwait(false);
            }

            // Marking dirty comes after the optional email, so if sending throws, the run is
            // already stored but the metrics are not marked.
            await accountMetricCommandHandler.HandleAsync(
                    new AccountMetricCommand<AccountMetricMarkDirtyRequest>(
                        new AccountMetricIdentifier(account.Id),
                        new AccountMetricMarkDirtyRequest()), cancellationToken)
                .ConfigureAwait(false);

            return programRun;
        }

        public async Task<ProgramRunCreateClientResponseModel> HandleAsync(
            ProgramRunCommand<ProgramRunCreateClientRequest> command, 
            CancellationToken cancellationToken = new CancellationToken())
        {
            // The result is returned unchanged from the delegated handler.
            return await programRunClientCreateCommandHandler.HandleAsync(command, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Chooses the start-invite template by whether the run has a client parent. Without a
        /// parent, the client gets "inviteprogramrunstart", greeted by first name. With a parent,
        /// the parent gets "invitechildprogramrunstart", greeted by the parent's first name, with
        /// the child named in short form and the reply-to set to the account's primary contact
        /// email.
        /// </summary>
        private async Task SendRemoteProgramRunInviteAsync(string userId, PersonNameModel clientPersonName, string clientEmail, ClientModel parent, ProgramRunModel programRun, AccountModel account, CancellationToken cancellationToken = default)
        {
            if (parent == null)
            {
                var placeholders = new Dictionary<string, string>();
                placeholders.Add("url", programRunInviteUrlGenerator.GetStartUrl(programRun, account, null));
                placeholders.Add("accountname", account.Name);
                placeholders.Add("clientfirstname", clientPersonName.FirstName);

                var populatedEmailTemplate = await emailTemplateCommandHandler.HandleAsync(
                    new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("inviteprogramrunstart"), new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = placeholders,
                        }, userId), cancellationToken).ConfigureAwait(false);

                // This branch sets no ReplyTo, unlike the parent branch below.
                await emailer.SendAsync(new EmailSendRequestModel
                {
                    To = new[] { clientEmail },
                    Body = populatedEmailTemplate.Body,
                    Subject = populatedEmailTemplate.Subject,
                    DebugText = "inviteprogramrunstart"
                }, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var placeholders = new Dictionary<string, string>();
                placeholders.Add("url", programRunInviteUrlGenerator.GetStartUrl(programRun, account, parent));
                placeholders.Add("accountname", account.Name);
                placeholders.Add("clientname", clientPersonName.ToShort());
                placeholders.Add("clientparentfirstname", parent.PersonInfo.Name.FirstName);

                var populatedEmailTemplate = await emailTemplateCommandHandler.HandleAsync(
                    new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("invitechildprogramrunstart"), new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = placeholders,
                        }, userId), cancellationToken).ConfigureAwait(false);

                await emailer.SendAsync(new EmailSendRequestModel
                {
                    To = new[] { parent.ContactInfo.Email },
                    Body = populatedEmailTemplate.Body,
                    Subject = populatedEmailTemplate.Subject,
                    DebugText = "invitechildprogramrunstart",
                    ReplyTo = AccountPrimaryContactEmailGetter.GetEmail(account)
                }, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Starts a remote run with the same load, apply and update sequence as archiving,
        /// including the required ETag, then marks metrics dirty for the AccountId taken from the
        /// updated model.
        /// </summary>
        public async Task<ProgramRunModel> HandleAsync(
            ProgramRunCommand<ProgramRunStartRemoteRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await programRunRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var programRun = await programRunRepository.UpdateAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            await accountMetricCommandHandler.HandleAsync(
                new AccountMetricCommand<AccountMetricMarkDirtyRequest>(new AccountMetricIdentifier(programRun.AccountId), new AccountMetricMarkDirtyRequest()), cancellationToken)
                .ConfigureAwait(false);

            return programRun;
        }

        /// <summary>
        /// Emails the client, or the client's parent, a link to the report of a started,
        /// non-archived run, then may switch on RemoteShowProfessionalProducts. The client is read
        /// from the run's ClientId with no fallback to ProspectiveClient, unlike the resend path.
        /// </summary>
        public async Task HandleAsync(
            ProgramRunCommand<ProgramRunShareWithClientRequest> command,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var programRun = await programRunReader.HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            if (programRun.StartDate == null)
            {
                throw new InvalidOperationException("Cannot share a report if start date is not set.");
            }

            if (programRun.Archived)
            {
                throw new InvalidOperationException("Cannot share a report if it is archived.");
            }

            var client = await clientReader.HandleAsync(new Client.Queries.ClientGetByIdQuery
            {
                AccountId = programRun.AccountId,
                Id = programRun.ClientId
            }, cancellationToken).ConfigureAwait(false);

            ClientModel parent = null;

            // For a child run the report invite goes to the parent, so the parent must be linked
            // and its link to this account must not be archived.
            if (programRun.ClientParentId != null)
            {
                parent = await clientReader.HandleAsync(new Client.Queries.ClientGetByIdQuery
                {
                    AccountId = programRun.AccountId,
                    Id = programRun.ClientParentId
                }, cancellationToken).ConfigureAwait(false);

                if (parent.RemoteClient?.AccountId == null)
                {
                    throw new ProgramRunCannotShareReportWithClientParentIsNotLinkedException("Cannot share a report with a child who's parent has not been link");
                }

                var parentAccount = await accountReader.HandleAsync(new AccountGetByIdQuery
                {
                    Id = parent.RemoteClient.AccountId
                }, cancellationToken).ConfigureAwait(false);

                var parentRemoteAccount = parentAccount
                    .RemoteAccounts?
                    .SingleOrDefault(r => r.Id == command.Identifier.AccountId);

                if (parentRemoteAccount != null && parentRemoteAccount.Archived)
                {
                    throw new ProgramRunCannotShareReportWithClientAccountIsBlockedException($"Cannot share invite. Account {command.Identifier.AccountId} is blocked by client's parent remote account {parent.RemoteClient.AccountId}");
                }
            }

            // The account is needed for the account name, the report URL and the reply-to address.
            var account = await accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = programRun.AccountId
            }, cancellationToken).ConfigureAwait(false);

            // Same archived-link check against the client's own linked account, using the same
            // exception type as the parent check.
            if (client.RemoteClient != null)
            {
                var remoteAccount = await accountReader.HandleAsync(new AccountGetByIdQuery
                {
                    Id = client.RemoteClient.AccountId
                }, cancellationToken).ConfigureAwait(false);

                var remoteAccountInvite = remoteAccount
                    .RemoteAccounts?
                    .SingleOrDefault(r => r.Id == command.Identifier.AccountId);

                if (remoteAccountInvite != null && remoteAccountInvite.Archived)
                {
                    throw new ProgramRunCannotShareReportWithClientAccountIsBlockedException($"Cannot share a Report. Account {command.Identifier.AccountId} is blocked by remote account {client.RemoteClient.AccountId}");
                }
            }

            // The email is sent before the optional flag update below, so a failed update happens
            // after the client has already been emailed.
            await SendReportInviteToClientAsync(command.CreatedByUserId, client, parent, programRun, account, cancellationToken).ConfigureAwait(false);

            // The flag is only ever switched on: a request value of false or null changes nothing,
            // and a run already true is skipped. Example: request true with stored null leads to a
            // reload and an update; request true with stored true makes no write.
            if (command.Request?.RemoteShowProfessionalProducts != null &&
                command.Request.RemoteShowProfessionalProducts.Value &&
                programRun.RemoteShowProfessionalProducts != true)
            {
                // The aggregate is reloaded and checked again because the model read at the start
                // may no longer match the stored state; the update only happens if the fresh
                // aggregate still lacks the flag.
                var programRunToUpdate = (await programRunRepository.LoadAsync(
                    new ProgramRunIdentifier(programRun.AccountId, programRun.Id), cancellationToken).ConfigureAwait(false));

                if (programRunToUpdate.Aggregate.RemoteShowProfessionalProducts != true)
                {
                    programRunToUpdate.Aggregate.Apply(new ProgramRunChangeRemoteShowProfessionalProductsRequest
                    {
                        RemoteShowProfessionalProducts = true
                    });

                    await programRunRepository.UpdateAsync(
                        programRunToUpdate,
                        command.CreatedByUserId,
                        cancellationToken: cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Emails a report link to between one and five caller-given addresses. The run must be
        /// started and not archived; it is checked for being archived first.
        /// </summary>
        public async Task HandleAsync(ProgramRunCommand<ProgramRunShareReportLinkRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            var programRun = await programRunReader.HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            if (programRun.Archived)
            {
                throw new InvalidOperationException("Cannot share report link if archived");
            }

            if (programRun.StartDate == null)
            {
                throw new InvalidOperationException("Cannot share report link if start date is null");
            }

            // The token carries only account id, run id and program id, which is exactly what the
            // decrypt handler returns to callers.
            var tokenModel = new ProgramRunReportTokenModel
            {
                AccountId = programRun.AccountId,
                Id = programRun.Id,
                ProgramId = programRun.ProgramId
            };

            var reportToken = programRunReportTokenEncryptor.Encrypt(tokenModel);

            var client = await clientReader.HandleAsync(new Client.Queries.ClientGetByIdQuery
            {
                AccountId = programRun.AccountId,
                Id = programRun.ClientId
            }, cancellationToken).ConfigureAwait(false);

            // The link is the customer portal base URL, then "/reports/", then the encrypted
            // token.
            var url = customerPortalConfiguration.BaseUrl + "/reports/" + reportToken;

            // Example: a null or empty list and a list of six both throw ArgumentException; one to
            // five addresses pass.
            if (command.Request.Emails == null || command.Request.Emails.Any() == false)
                throw new ArgumentException("Must have at least one email");

            if (command.Request.Emails.Count() > 5)
                throw new ArgumentException("Cannot have more than 5 emails");

            var emailList = new List<string>();

            // Every address is normalised and validated before any email goes out, so one invalid
            // address aborts the whole batch with nothing sent.
            foreach (var email in command.Request.Emails)
            {
                emailList.Add(EmailValidator.NormalizeAndValidate(email, nameof(email)));
            }

            // Each recipient gets a separate email with the same URL and client name, and the
            // template is filled again per recipient; a failure part-way leaves earlier recipients
            // already emailed.
            foreach (var email in emailList)
            {

                var placeholders = new Dictionary<string, string>
                {
                    {"url", url},
                    {"clientname", client.PersonInfo.Name.ToShort()}
                };

                var populatedEmailTemplate = await emailTemplateCommandHandler.HandleAsync(
                    new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("freindsandfamilyreportshare"), new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = placeholders,
                        }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);


                await emailer.SendAsync(new EmailSendRequestModel
                {
                    To = new[] { email },
                    Body = populatedEmailTemplate.Body,
                    Subject = populatedEmailTemplate.Subject,
                    DebugText = "freindsandfamilyreportshare"
                }, cancellationToken).ConfigureAwait(false);  
            }
        }

        /// <summary>
        /// Turns a report token back into its model without any I/O, so cancellation is checked
        /// once up front and the result is wrapped in a completed task. The null-conditional hands
        /// null to the validator when Request itself is null.
        /// </summary>
        public Task<ProgramRunReportTokenModel> HandleAsync(ProgramRunCommand<ProgramRunDecryptReportTokenRequest> command, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            RequiredStringValidator.Validate(command.Request?.ReportToken, nameof(command.Request.ReportToken));
            return Task.FromResult(programRunReportTokenEncryptor.Decrypt(command.Request.ReportToken));
        }

        /// <summary>
        /// Completion is idempotent: if CompletedDate is already set the handler returns without
        /// applying or saving, so repeated calls make no further write. No ETag check is made here,
        /// unlike archiving and remote start.
        /// </summary>
        public async Task HandleAsync(
            ProgramRunCommand<ProgramRunMarkCompletedIfNotCompleteRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            var aggregate = await programRunRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            if (aggregate.Aggregate.CompletedDate != null)
                return;

            aggregate.Aggregate.Apply(command.Request);

            await programRunRepository.UpdateAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Matches SendRemoteProgramRunInviteAsync but for report invites, using GetReportUrl and
        /// the "inviteprogramrunreport" and "invitechildprogramrunreport" templates. Here both
        /// branches set ReplyTo to the account's primary contact, and the branch with no parent
        /// sends to the client's ContactInfo email.
        /// </summary>
        private async Task SendReportInviteToClientAsync(string userId, ClientModel client, ClientModel parent, ProgramRunModel programRun, AccountModel account, CancellationToken cancellationToken = default)
        {
            if (parent == null)
            {
                var placeholders = new Dictionary<string, string>();
                placeholders.Add("url", programRunInviteUrlGenerator.GetReportUrl(programRun, account, null));
                placeholders.Add("accountname", account.Name);
                placeholders.Add("clientfirstname", client.PersonInfo.Name.FirstName);

                var populatedEmailTemplate = await emailTemplateCommandHandler.HandleAsync(
                    new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("inviteprogramrunreport"), new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = placeholders,
                        }, userId), cancellationToken).ConfigureAwait(false);

                await emailer.SendAsync(new EmailSendRequestModel
                {
                    To = new[] { client.ContactInfo.Email },
                    Body = populatedEmailTemplate.Body,
                    Subject = populatedEmailTemplate.Subject,
                    DebugText = "inviteprogramrunreport",
                    ReplyTo = AccountPrimaryContactEmailGetter.GetEmail(account)
                }, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var placeholders = new Dictionary<string, string>();
                placeholders.Add("url", programRunInviteUrlGenerator.GetReportUrl(programRun, account, parent));
                placeholders.Add("accountname", account.Name);
                placeholders.Add("clientname", client.PersonInfo.Name.ToShort());
                placeholders.Add("clientparentfirstname", parent.PersonInfo.Name.FirstName);

                var populatedEmailTemplate = await emailTemplateCommandHandler.HandleAsync(
                    new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("invitechildprogramrunreport"), new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = placeholders,
                        }, userId), cancellationToken).ConfigureAwait(false);

                await emailer.SendAsync(new EmailSendRequestModel
                {
                    To = new[] { parent.ContactInfo.Email },
                    Body = populatedEmailTemplate.Body,
                    Subject = populatedEmailTemplate.Subject,
                    DebugText = "invitechildprogramrunreport",
                    ReplyTo = AccountPrimaryContactEmailGetter.GetEmail(account)
                }, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
