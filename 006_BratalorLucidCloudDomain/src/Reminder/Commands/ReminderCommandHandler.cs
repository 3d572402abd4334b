/*
 * Executes reminder commands: create, change, create-or-change, remove and process.
 * Create-or-change derives the id from target and type, looks the reminder up, and forwards to the
 * create or the change handler. Processing reads the stored reminder and sends its notification
 * once its next time has passed. It then either trims past times through the change handler or
 * deletes the reminder through the remove handler. Sending resolves the client, its parent and the
 * account, picks a template, and delivers it as a user notification or as a directly rendered
 * email.
 */
namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands;

public class ReminderCommandHandler : IReminderCommandHandler
{
    private readonly Infrastructure.IReminderRepository reminderRepository;
    private readonly Queries.IReminderQueryHandler reminderQueryHandler;
    private readonly Client.Queries.IClientQueryHandler clientQueryHandler;
    private readonly Account.Infrastructure.IAccountReader accountReader;
    private readonly UserNotification.Commands.IUserNotificationCommandHandler userNotificationCommandHandler;
    private readonly NotificationTemplate.Commands.INotificationTemplateCommandHandler notificationTemplateCommandHandler;
    private readonly Common.Infrastructure.IEmailer emailer;

    public ReminderCommandHandler(
        Domain.Reminder.Infrastructure.IReminderRepository reminderRepository,
        Domain.Reminder.Queries.IReminderQueryHandler reminderQueryHandler,
        Domain.Client.Queries.IClientQueryHandler clientQueryHandler,
        Domain.Account.Infrastructure.IAccountReader accountReader,
        Domain.UserNotification.Commands.IUserNotificationCommandHandler userNotificationCommandHandler,
        Domain.NotificationTemplate.Commands.INotificationTemplateCommandHandler notificationTemplateCommandHandler,
        Domain.Common.Infrastructure.IEmailer emailer
        )
    {
        this.reminderRepository = reminderRepository;
        this.reminderQueryHandler = reminderQueryHandler;
        this.clientQueryHandler = clientQueryHandler;
        this.accountReader = accountReader;
        this.userNotificationCommandHandler = userNotificationCommandHandler;
        this.notificationTemplateCommandHandler = notificationTemplateCommandHandler;
        this.emailer = emailer;
    }

    public async Task<Models.ReminderModel> HandleAsync(ReminderCommand<Requests.ReminderCreateOrChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        // The id depends only on target and type, so repeated calls for the same pair address the
        // same reminder; any id the caller passed is overwritten.
        command.Identifier.Id = ReminderIdCalculator.CalculateId(command.Request.Target, command.Request.Type);

        Models.ReminderModel existingReminder;
        // A missing reminder may surface either as ObjectNotFoundException or as a null result,
        // and both lead to the create branch.
        try
        {
            existingReminder = await this.reminderQueryHandler.HandleAsync(new Queries.ReminderGetByIdQuery() { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        }
        catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
        {
            existingReminder = null;
        }

        if (existingReminder == null)
        {
            // A blank identifier is enough because the create handler recomputes the same id;
            // CreatedByUserId is passed as null here.
            return await this.HandleAsync(new ReminderCommand<Requests.ReminderCreateRequest>(new ReminderIdentifier(), new Requests.ReminderCreateRequest() { Target = command.Request.Target, Type = command.Request.Type, Dates = command.Request.Dates }, null), cancellationToken).ConfigureAwait(false);
        }

        // Only Dates are passed on, because target and type already match: they produced the id
        // that found this reminder.
        return await this.HandleAsync(new ReminderCommand<Requests.ReminderChangeRequest>(new ReminderIdentifier() { Id = existingReminder.Id }, new Requests.ReminderChangeRequest() { Dates = command.Request.Dates }, null), cancellationToken).ConfigureAwait(false);
    }

    public async Task<Models.ReminderModel> HandleAsync(ReminderCommand<Requests.ReminderCreateRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        // The id is recomputed here instead of being taken from the caller, so a stored id is
        // always derived from target and type.
        command.Identifier.Id = ReminderIdCalculator.CalculateId(command.Request.Target, command.Request.Type);

        // The aggregate constructor rejects an invalid id, a null target, or empty or repeated
        // dates, and it throws before anything is written.
        Aggregate.ReminderAggregate aggregate = new Aggregate.ReminderAggregate(command.Identifier, command.Request);

        return await this.reminderRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task<Models.ReminderModel> HandleAsync(ReminderCommand<Requests.ReminderChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        // UpdateAsync receives the same wrapper that LoadAsync returned, so its metadata goes back
        // with the changed aggregate.
        ZettaVision.CloudCore.Domain.AggregateWithMetadata<Aggregate.ReminderAggregate> aggregate = await this.reminderRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        aggregate.Aggregate.Apply(command.Request);

        return await this.reminderRepository.UpdateAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task HandleAsync(ReminderCommand<Requests.ReminderRemoveRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        await this.reminderRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
    }

    public async Task HandleAsync(ReminderCommand<Requests.ReminderProcessRequest> command, CancellationToken cancellationToken = default)
    {
        // Unlike create-or-change, this read does not catch ObjectNotFoundException.
        Models.ReminderModel model = await this.reminderQueryHandler.HandleAsync(new Queries.ReminderGetByIdQuery() { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        DateTime now = DateTime.UtcNow;

        // Nothing is sent until NextDate has passed. After a send, NextDate moves beyond now, so a
        // second call right afterwards returns here.
        if (model.NextDate >= now)
        {
            // Process only once
            return;
        }

        // Sending happens before the dates are trimmed; if it throws, the stored dates stay
        // unchanged and the reminder remains due.
        await this.SendReminderAsync(model.Target, model.Type).ConfigureAwait(false);

        // Keeps only times strictly after now, which drops the time just sent and any others
        // already passed. Example: with times day 1, day 3 and day 10 and now at day 5, only day
        // 10 is left and it becomes NextDate, so one reminder covers both day 1 and day 3.
        List<DateTime> upcomingDates = model.Dates.Where(d => d > now).ToList();

        // If there's no upcoming dates, remove the reminder
        if (!upcomingDates.Any())
        {
            await this.HandleAsync(new ReminderCommand<Requests.ReminderRemoveRequest>(new ReminderIdentifier() { Id = model.Id }, new Requests.ReminderRemoveRequest(), command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // The change handler's Apply re-sorts these times and sets NextDate to the first of
            // them.
            await this.HandleAsync(new ReminderCommand<Requests.ReminderChangeRequest>(new ReminderIdentifier() { Id = model.Id, ETag = model.ETag }, new Requests.ReminderChangeRequest() { Dates = upcomingDates }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task SendReminderAsync(Models.ReminderTargetModel target, Models.ReminderTypeEnum type)
    {
        // Only RemotePendingScanForRemoteUser has a sender; any other type throws
        // ObjectNotFoundException, which leaves the reminder's dates untouched.
        switch (type)
        {
            case Models.ReminderTypeEnum.RemotePendingScanForRemoteUser:
                await this.SendRemotePendingScanForRemoteUserAsync(target.AccountId, target.ClientId).ConfigureAwait(false);
                break;

            default:
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException($"Type {type} not found");
        }
    }

    private async Task SendRemotePendingScanForRemoteUserAsync(string accountId, string clientId)
    {
        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(accountId, nameof(accountId));
        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(clientId, nameof(clientId));

        Client.Models.ClientModel client = await this.clientQueryHandler.HandleAsync(new Client.Queries.ClientGetByIdQuery() { AccountId = accountId, Id = clientId }).ConfigureAwait(false);

        // A client without a scan authorization gets nothing, yet the method returns normally, so
        // the process handler still trims or removes the reminder.
        if (client.RemoteClient?.ScanAuthorization == null)
        {
            // ignore, the link has been removed or is waiting email confirmation
            return;
        }

        Account.Models.AccountModel account = await this.accountReader.HandleAsync(new Account.Queries.AccountGetByIdQuery() { Id = accountId }).ConfigureAwait(false);

        // With a parent, the parent is the adult who receives the message and the loaded client is
        // the child being scanned. Without one, the client is both recipient and subject, and
        // scanClient stays null.
        Client.Models.ClientModel parent = null;
        if (client.ParentId != null)
        {
            parent = await this.clientQueryHandler.HandleAsync(new Client.Queries.ClientGetByIdQuery() { AccountId = accountId, Id = client.ParentId }).ConfigureAwait(false);
        }
        Client.Models.ClientModel adultClient = parent ?? client;
        Client.Models.ClientModel scanClient = parent != null ? client : null;

        Dictionary<string, string> placeholderDictionary = new Dictionary<string, string>
        {
            { "wp-name", account.Customer.Name.GetFullName() },
            { "client-first-name", adultClient.PersonInfo.Name.GetFullName() }
        };

        // child-name is added only for child scans, matching the child variants of the templates
        // chosen below.
        if (scanClient != null)
        {
            placeholderDictionary.Add("child-name", scanClient.PersonInfo.Name.GetFullName());
        }

        string notificationTemplateId;

        // The adult's link state picks the template. A missing RemoteClient or LinkedDate selects
        // an invite reminder and adds an invitation URL built for the adult with the Scan type;
        // otherwise a pending-scan reminder is chosen. Each has a child variant when scanClient is
        // set.
        if (adultClient.RemoteClient?.LinkedDate is null)
        {
            notificationTemplateId = scanClient == null ? "remote-scan-invite-reminder" : "remote-scan-invite-for-child-reminder";
            string invitationUrl = this.clientQueryHandler.Handle(new Client.Queries.ClientGetRemoteLinkInviteUrlQuery()
            {
                AccountId = adultClient.AccountId,
                Id = adultClient.Id,
                Type = Client.Models.ClientRemoteInvitationTypeEnum.Scan
            }).Url;

            placeholderDictionary.Add("invitation-url", invitationUrl);
        }
        else
        {
            notificationTemplateId = scanClient == null ? "remote-pending-scan-reminder" : "remote-pending-child-scan-reminder";
        }

        await this.SendUserNotificationOrEmailToAdultClientAsync(adultClient, notificationTemplateId, placeholderDictionary).ConfigureAwait(false);

        return;
    }

    private async Task SendUserNotificationOrEmailToAdultClientAsync(Client.Models.ClientModel adultClient, string templateId, Dictionary<string, string> placeholderDictionary)
    {
        // An adult with a remote UserId gets a user notification by email and push, in English,
        // with the email address overridden by the client's contact email. Any other adult gets an
        // email rendered here.
        if (!string.IsNullOrEmpty(adultClient.RemoteClient?.UserId))
        {
            await this.userNotificationCommandHandler.HandleAsync(new UserNotification.Commands.UserNotificationCommand<UserNotification.Commands.Requests.UserNotificationCreateRequest>(new UserNotification.Commands.UserNotificationIdentifier() { UserId = adultClient.RemoteClient.UserId }, new UserNotification.Commands.Requests.UserNotificationCreateRequest()
            {
                NotificationTemplateId = templateId,
                EmailOverride = adultClient.ContactInfo.Email,
                ToName = adultClient.PersonInfo.Name.GetFullName(),
                SendEmail = true,
                SendPush = true,
                Language = "en",
                PlaceholderDictionary = placeholderDictionary
            })).ConfigureAwait(false);
        }
        else
        {
            // Renders the template for the email target in English from the same placeholder
            // dictionary, with ClearMissingPlaceHolders and UseCache set.
            NotificationTemplate.Models.NotificationTemplatePopulatedModel notificationTemplateModel = await this.notificationTemplateCommandHandler.HandleAsync(new NotificationTemplate.Commands.NotificationTemplateCommand<NotificationTemplate.Commands.Requests.NotificationTemplateCreatePopulatedRequest>(new NotificationTemplate.Commands.NotificationTemplateIdentifier() { Id = templateId }, new NotificationTemplate.Commands.Requests.NotificationTemplateCreatePopulatedRequest() { PlaceholderDictionary = placeholderDictionary, ClearMissingPlaceHolders = true, Language = "en", Target = NotificationTemplate.Models.NotificationTargetEnum.Email, UseCache = true })).ConfigureAwait(false);
            // The rendered subject and body go straight to the emailer, addressed to the adult's
            // contact email.
            await this.emailer.SendAsync(new Common.Models.EmailSendRequestModel()
            {
                To = new List<Common.Models.EmailWithNameModel>() { new Common.Models.EmailWithNameModel() { Email = adultClient.ContactInfo.Email, Name = adultClient.PersonInfo.Name.ToString() } },
                Subject = notificationTemplateModel.Subject,
                Body = notificationTemplateModel.Body,
            }).ConfigureAwait(false);
        }
    }
}
