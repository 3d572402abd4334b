/*
 * Runs each command on an account's appointment-setting aggregate and returns the stored model
 * with its calculated properties added. Creation checks that the account has the "appointment"
 * feature and a time zone, inserts a new aggregate and makes sure the account has a calendar. Each
 * change command follows the same order: check the request and ETag, load the account, validate
 * the input, load the aggregate, apply the request, update it, then fill in the calculated
 * properties using the account's time zone. The handlers share no mutable state; they only use the
 * injected repository, query handlers, time-zone mapper and calculator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands
{
  /// <summary>
  /// Allows execute commands on AccountAppointmentSetting aggregate.
  /// </summary>
  public class AccountAppointmentSettingCommandHandler : IAccountAppointmentSettingCommandHandler
  {
    private readonly IAccountAppointmentSettingRepository accountAppointmentSettingRepository;
    private readonly IAccountQueryHandler accountQueryHandler;
    private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
    /// <summary>
    /// Maps the account's IANA time-zone id to a Windows zone, which the past-date check needs
    /// before it can convert entries to UTC.
    /// </summary>
    private readonly IIANATimeZones ianaTimeZones;
    /// <summary>
    /// Fills derived properties on a model after persistence, using the account's time-zone id.
    /// </summary>
    private readonly AccountAppointmentSettingPropertyCalculator accountAppointmentSettingPropertyCalculator;
    /// <summary>
    /// Used only by the add handler, to create the account's calendar under the same account id.
    /// </summary>
    private readonly IAccountCalendarCommandHandler accountCalendarCommandHandler;
    /// <summary>
    /// Lists an account's associates so that associate ids in a request can be checked against
    /// them.
    /// </summary>
    private readonly IAssociateQueryHandler associateQueryHandler;

    /// <summary>AccountAppointmentSettingCommandHandler constructor.</summary>
    public AccountAppointmentSettingCommandHandler(
        IAccountAppointmentSettingRepository accountAppointmentSettingRepository,
        IAccountQueryHandler accountQueryHandler,
        IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler,
        IIANATimeZones ianaTimeZones,
        AccountAppointmentSettingPropertyCalculator accountAppointmentSettingPropertyCalculator,
        IAccountCalendarCommandHandler accountCalendarCommandHandler,
        IAssociateQueryHandler associateQueryHandler)
    {
      this.accountAppointmentSettingRepository = accountAppointmentSettingRepository;
      this.accountQueryHandler = accountQueryHandler;
      this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
      this.ianaTimeZones = ianaTimeZones;
      this.accountAppointmentSettingPropertyCalculator = accountAppointmentSettingPropertyCalculator;
      this.accountCalendarCommandHandler = accountCalendarCommandHandler;
      this.associateQueryHandler = associateQueryHandler;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingAddRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      // The request is checked before any query or write runs, so a bad call costs no I/O.
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      // Adding checks only the Id, because no version exists yet; every change handler below
      // checks the ETag instead, which LoadAsync receives inside the identifier.
      RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

      var account = await accountQueryHandler
        .HandleAsync(
          new AccountGetByIdQuery { Id = command.Identifier.Id },
          cancellationToken)
        .ConfigureAwait(false);

      // The null-conditional chain gives null when there is no license or no feature list, and "==
      // true" turns that null into a rejection.
      var hasAppointmentFeature = account.License?.FeatureIds?.Contains("appointment") == true;
      if (!hasAppointmentFeature)
      {
        throw new InvalidOperationException("Cannot create AccountAppointmentSettings without the 'appointment' feature.");
      }

      // Null and empty ids are both refused here, because the calculator and later availability
      // checks depend on this time zone.
      if (string.IsNullOrEmpty(account.Settings?.TimeZoneId))
      {
        throw new InvalidOperationException("Cannot create AccountAppointmentSettings when Account.Settings.TimeZoneId is null.");
      }

      // The aggregate is built from the identifier and the empty add request, so the new setting
      // starts from whatever defaults the aggregate sets.
      var aggregate = new AccountAppointmentSettingAggregate(command.Identifier, command.Request);

      // The insert comes before calendar creation, so if calendar creation fails with any
      // exception other than ObjectAlreadyExistsException, that exception propagates after the
      // setting is already stored.
      var model = await accountAppointmentSettingRepository
        .InsertAsync(
            aggregate,
            command.CreatedByUserId,
            cancellationToken: cancellationToken)
        .ConfigureAwait(false);

      // Create calendar
      try
      {
        // The calendar uses the same account id as the setting; swallowing
        // ObjectAlreadyExistsException lets this step pass when a calendar was created earlier.
        await accountCalendarCommandHandler
          .HandleAsync(
            new AccountCalendarCommand<AccountCalendarAddRequest>(
              new Domain.AccountCalendar.Commands.AccountCalendarIdentifier(command.Identifier.Id),
              new AccountCalendarAddRequest(),
              command.CreatedByUserId),
            cancellationToken)
          .ConfigureAwait(false);
      }
      catch (ObjectAlreadyExistsException)
      {
        // It is OK, the calendar already exists.
      }

      // Calculated properties are added to the model the repository returned, after the insert, so
      // they are computed rather than stored.
      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingChangeAvailabilityRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      // Availability must be present because normalization and validation both read its lists
      // without a null check on the object itself.
      if (command.Request.Availability == null)
      {
        throw new ArgumentNullException(nameof(command.Request.Availability));
      }

      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      // The account is loaded only for its time-zone id, which both the past-date check and the
      // calculator use.
      var account = await accountQueryHandler
        .HandleAsync(
          new AccountGetByIdQuery { Id = command.Identifier.Id },
          cancellationToken)
        .ConfigureAwait(false);

      // Kinds are reset before validation, so every date reaches the UTC conversion with the same
      // Unspecified kind, whatever kind deserialization gave it; the request objects are changed
      // in place, so Apply sees the normalized values.
      this.NormalizeAvailablityDatesToUnspecifiedKind(command.Request.Availability);
      // If the account has no time zone, this check throws, so availability cannot be changed for
      // such an account.
      this.ValidateNoPastAvailabilityEntries(command.Request.Availability, account.Settings?.TimeZoneId);

      var aggregateWithMetadata = await accountAppointmentSettingRepository.LoadAsync(
        command.Identifier,
        cancellationToken).ConfigureAwait(false);

      // Apply changes only the loaded aggregate in memory; UpdateAsync then persists it together
      // with the metadata loaded alongside it.
      aggregateWithMetadata.Aggregate.Apply(command.Request);
      var model = await accountAppointmentSettingRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingCreateAppointmentTypeRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var account = await accountQueryHandler
        .HandleAsync(
          new AccountGetByIdQuery { Id = command.Identifier.Id },
          cancellationToken)
        .ConfigureAwait(false);

      // Load aggregate
      var aggregateWithMetadata = await accountAppointmentSettingRepository.LoadAsync(
        command.Identifier,
        cancellationToken).ConfigureAwait(false);

      // Validate
      ValidatePrice(command.Request.Price);
      // Every qualified associate must belong to this account; a null or empty list skips the
      // check.
      await this.ValidateQualifiedAssociateIdsAsync(
        command.Request.QualifiedAssociateIds,
        command.Identifier.Id,
        cancellationToken).ConfigureAwait(false);

      // The request is applied only after both the price and associate checks pass, so a rejected
      // request never reaches the aggregate.
      aggregateWithMetadata.Aggregate.Apply(command.Request);

      var model = await accountAppointmentSettingRepository.UpdateAsync(
        aggregateWithMetadata,
        command.CreatedByUserId,
        cancellationToken: cancellationToken).ConfigureAwait(false);

      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingChangeAppointmentTypeRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var account = await accountQueryHandler
        .HandleAsync(
          new AccountGetByIdQuery { Id = command.Identifier.Id },
          cancellationToken)
        .ConfigureAwait(false);

      var aggregateWithMetadata = await accountAppointmentSettingRepository.LoadAsync(
        command.Identifier,
        cancellationToken).ConfigureAwait(false);

      // Validate
      ValidatePrice(command.Request.Request.Price);
      // The price and associate ids are read from the nested inner request, while Apply receives
      // the outer request that also carries the appointment type id.
      await this.ValidateQualifiedAssociateIdsAsync(
        command.Request.Request.QualifiedAssociateIds,
        command.Identifier.Id,
        cancellationToken).ConfigureAwait(false);

      aggregateWithMetadata.Aggregate.Apply(command.Request);

      var model = await accountAppointmentSettingRepository.UpdateAsync(
        aggregateWithMetadata,
        command.CreatedByUserId,
        cancellationToken: cancellationToken).ConfigureAwait(false);

      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingChangeClientRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var account = await accountQueryHandler
        .HandleAsync(
          new AccountGetByIdQuery { Id = command.Identifier.Id },
          cancellationToken)
        .ConfigureAwait(false);

      var aggregateWithMetadata = await accountAppointmentSettingRepository.LoadAsync(
        command.Identifier,
        cancellationToken).ConfigureAwait(false);

      // Beyond the request and ETag checks, a client change gets no further validation here before
      // it is applied.
      aggregateWithMetadata.Aggregate.Apply(command.Request);
      var model = await accountAppointmentSettingRepository.UpdateAsync(
        aggregateWithMetadata,
        command.CreatedByUserId,
        cancellationToken: cancellationToken).ConfigureAwait(false);

      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingsChangeAppointmentTypeCustomOrderRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var account = await accountQueryHandler
        .HandleAsync(
          new AccountGetByIdQuery { Id = command.Identifier.Id },
          cancellationToken)
        .ConfigureAwait(false);

      var aggregateWithMetadata = await accountAppointmentSettingRepository.LoadAsync(
        command.Identifier,
        cancellationToken).ConfigureAwait(false);

      // The custom order list goes straight to the aggregate; any check on the ids in it happens
      // there and not here.
      aggregateWithMetadata.Aggregate.Apply(command.Request);
      var model = await accountAppointmentSettingRepository.UpdateAsync(
        aggregateWithMetadata,
        command.CreatedByUserId,
        cancellationToken: cancellationToken).ConfigureAwait(false);

      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingAddAssociateAvailabilityRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      if (command.Request.Availability == null)
      {
        throw new ArgumentNullException(nameof(command.Request.Availability));
      }

      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var account = await accountQueryHandler
        .HandleAsync(
            new AccountGetByIdQuery { Id = command.Identifier.Id },
            cancellationToken)
        .ConfigureAwait(false);

      this.NormalizeAvailablityDatesToUnspecifiedKind(command.Request.Availability);
      this.ValidateNoPastAvailabilityEntries(command.Request.Availability, account.Settings?.TimeZoneId);
      // The single associate id is wrapped in an array so it can reuse the list check; the account
      // id comes from the loaded account rather than from the identifier.
      await this.ValidateQualifiedAssociateIdsAsync(new[] { command.Request.AssociateId }, account.Id, cancellationToken).ConfigureAwait(false);

      var aggregateWithMetadata = await accountAppointmentSettingRepository.LoadAsync(
        command.Identifier,
        cancellationToken).ConfigureAwait(false);

      aggregateWithMetadata.Aggregate.Apply(command.Request);
      var model = await accountAppointmentSettingRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <inheritdoc/>
    public async Task<AccountAppointmentSettingModel> HandleAsync(
        AccountAppointmentSettingCommand<AccountAppointmentSettingChangeAssociateAvailabilityRequest> command,
        CancellationToken cancellationToken = default(CancellationToken))
    {
      if (command.Request == null)
      {
        throw new ArgumentNullException(nameof(command.Request));
      }

      if (command.Request.Availability == null)
      {
        throw new ArgumentNullException(nameof(command.Request.Availability));
      }

      RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

      var account = await accountQueryHandler
        .HandleAsync(
            new AccountGetByIdQuery { Id = command.Identifier.Id },
            cancellationToken)
        .ConfigureAwait(false);

      this.NormalizeAvailablityDatesToUnspecifiedKind(command.Request.Availability);
      this.ValidateNoPastAvailabilityEntries(command.Request.Availability, account.Settings?.TimeZoneId);
      // Same checks as adding associate availability: normalize, reject past end dates, then
      // require that the associate belongs to the account, all before the aggregate is loaded.
      await this.ValidateQualifiedAssociateIdsAsync(new[] { command.Request.AssociateId }, account.Id, cancellationToken).ConfigureAwait(false);

      var aggregateWithMetadata = await accountAppointmentSettingRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

      aggregateWithMetadata.Aggregate.Apply(command.Request);
      var model = await accountAppointmentSettingRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

      accountAppointmentSettingPropertyCalculator.AddProperties(model, account.Settings?.TimeZoneId);

      return model;
    }

    /// <summary>
    /// Normalizes the dates of availability entries to DateTimeKind.Unspecified.
    /// </summary>
    /// <param name="availability">The availability entries with incoming dates..</param>
    private void NormalizeAvailablityDatesToUnspecifiedKind(AccountAppointmentSettingAvailabilityModel availability)
    {
      // Null and empty lists are skipped; each entry is updated in place on the request.
      if (availability.CustomOpenings != null && availability.CustomOpenings.Any())
      {
        foreach (var co in availability.CustomOpenings)
        {
          // SpecifyKind keeps the ticks and changes only the kind flag, so a 10:00 value stays
          // 10:00 and only loses its Utc or Local marking.
          co.StartDate = DateTime.SpecifyKind(co.StartDate, DateTimeKind.Unspecified);
          co.EndDate = DateTime.SpecifyKind(co.EndDate, DateTimeKind.Unspecified);
        }
      }

      if (availability.Exclusions != null && availability.Exclusions.Any())
      {
        foreach (var ex in availability.Exclusions)
        {
          ex.StartDate = DateTime.SpecifyKind(ex.StartDate, DateTimeKind.Unspecified);
          ex.EndDate = DateTime.SpecifyKind(ex.EndDate, DateTimeKind.Unspecified);
        }
      }
    }

    /// <summary>
    /// Only end dates are checked, so an entry that began in the past but ends in the future is
    /// accepted. Each end date is read as local time in the account's zone and compared with the
    /// current UTC time.
    /// </summary>
    private void ValidateNoPastAvailabilityEntries(AccountAppointmentSettingAvailabilityModel availability, string timeZoneId)
    {
      // Throws when the account has no time zone, so callers with a null Settings end up here.
      RequiredStringValidator.Validate(timeZoneId, nameof(timeZoneId));

      var windowsSourceTimeZone = ianaTimeZones.GetWindowsTimeZone(timeZoneId);

      if (availability.CustomOpenings != null && availability.CustomOpenings.Any())
      {
        foreach (var co in availability.CustomOpenings)
        {
          // The end date is converted using the account's zone; for a zone at UTC+2, an end of
          // 12:00 becomes 10:00 UTC, which is rejected if the current time is 10:30 UTC.
          var endDateInUtc = TimeZoneConverter.ConvertToUtc(co.EndDate, windowsSourceTimeZone);
          // The comparison is strict, so an end equal to the current instant passes; the first
          // past entry stops the loop with an exception.
          if (endDateInUtc < DateTime.UtcNow)
          {
            throw new InvalidAccountAppointmentSettingAvailabilityCustomOpeningsEndDateInPastException(
              "Cannot add a custom opening with an end date in the past.");
          }
        }
      }

      if (availability.Exclusions != null && availability.Exclusions.Any())
      {
        foreach (var ex in availability.Exclusions)
        {
          // Exclusions get the same end-date check but throw their own exception type, so callers
          // can tell which list was at fault.
          var endDateInUtc = TimeZoneConverter.ConvertToUtc(ex.EndDate, windowsSourceTimeZone);
          if (endDateInUtc < DateTime.UtcNow)
          {
            throw new InvalidAccountAppointmentSettingAvailabilityExclusionsEndDateInPastException(
              "Cannot add an exclusion with an end date in the past.");
          }
        }
      }
    }

    /// <summary>
    /// Validates the AppointmentType price. The price must be a positive number.
    /// 0 is also accepted.
    /// </summary>
    /// <exception cref="ArgumentException">Price must be 0 or Positive</exception>
    private void ValidatePrice(decimal price)
    {
      // Negative prices throw a plain ArgumentException, unlike the below-minimum case, which has
      // its own exception type.
      if (price < 0)
      {
        throw new ArgumentException("Price must be 0 or Positive");
      }

      // Zero returns early, so it bypasses the minimum check.
      if (price == 0)
      {
        return;
      }

      // Any nonzero price must be at least 15: for example, 10 is rejected, while 15 and 20 are
      // accepted.
      var minimalPrice = 15m;
      if (price < minimalPrice)
      {
        var exception = new AccountAppointmentSettingAppointmentTypePriceBelowMinimumException($"Price cannot be below the minimum {minimalPrice}.");
        // The minimum is attached to the exception's data under the key "Minimum", so a caller can
        // report the limit without parsing the message.
        throw ExceptionDataHelper.AddToData(exception, "Minimum", minimalPrice);
      }
    }

    /// <summary>
    /// Validates that all associate ids present in an account.
    /// Throw <see cref="ObjectNotFoundException"/> if even one associateId is not present in an account.
    /// </summary>
    /// <param name="associateIds">IDs of associates to validate.</param>
    /// <param name="accountId">Account id.</param>
    /// <param name="cancellationToken">A token that propagates a notification that operations should be canceled.</param>
    /// <returns>A task.</returns>
    private async Task ValidateQualifiedAssociateIdsAsync(IEnumerable<string> associateIds, string accountId, CancellationToken cancellationToken)
    {
      // Null or empty input returns before any query, so requests with no associates never load
      // the account's associate list.
      if (associateIds == null || !associateIds.Any())
      {
        return;
      }

      // Paging is turned off so the single call returns all of the account's associates; a paged
      // result could leave out valid ids.
      var associateFilter = new Domain.Associate.Queries.AssociateGetAllQuery
      {
        AccountId = accountId,
        Paged = false,
      };

      var accountAssociates = (await associateQueryHandler
        .HandleAsync(associateFilter)
        .ConfigureAwait(false)).Items;

      // The ids are put into a HashSet so that each lookup in the loop below does not rescan the
      // list.
      var accountAssociateIds = new HashSet<string>(accountAssociates.Select(a => a.Id).ToList());

      // Ids are checked in the order given, and the first one not found throws: if the account has
      // {a, b} and the request has {a, c}, the exception names c.
      foreach (var associateId in associateIds)
      {
        if (!accountAssociateIds.Contains(associateId))
        {
          throw new ObjectNotFoundException($"Associate {associateId} not belongs to the account {accountId}");
        }
      }
    }
  }
}
