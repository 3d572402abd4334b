/*
 * Answers read requests for account appointment settings. Each request fetches the settings
 * through the reader, and the property calculator then adds derived properties to them before they
 * are returned. The by-id path also loads the account with the same Id so that the account's time
 * zone can be passed to the calculator, while the paged path passes no time zone. Both
 * appointment-type queries reuse the by-id path and then filter or pick from the setting's
 * AppointmentTypes, so they get the same validation, account lookup and calculated properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries
{
    public class AccountAppointmentSettingQueryHandler : IAccountAppointmentSettingQueryHandler
    {
        private readonly IClientQueryHandler clientQueryHandler;

        private readonly IAccountReader accountReader;

        private readonly IAccountAppointmentSettingReader accountAppointmentSettingReader;

        /// <summary>
        /// Adds calculated properties in place to the models the reader returns; every path in this
        /// handler reaches it, directly or through the by-id overload.
        /// </summary>
        private readonly AccountAppointmentSettingPropertyCalculator accountAppointmentSettingPropertyCalculator;

        public AccountAppointmentSettingQueryHandler(
            IAccountAppointmentSettingReader accountAppointmentSettingReader,
            IClientQueryHandler clientQueryHandler,
            IAccountReader accountReader,
            AccountAppointmentSettingPropertyCalculator accountAppointmentSettingPropertyCalculator)
        {
            this.clientQueryHandler = clientQueryHandler;

            this.accountReader = accountReader;

            this.accountAppointmentSettingReader = accountAppointmentSettingReader;

            this.accountAppointmentSettingPropertyCalculator = accountAppointmentSettingPropertyCalculator;
        }

        public async Task<AccountAppointmentSettingModel> HandleAsync(AccountAppointmentSettingGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Validation runs before any read, so a bad Id fails without touching the account or
            // settings stores.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // The account is looked up with the same Id as the setting, only so its time zone can
            // feed the calculator below.
            AccountModel account = await accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            AccountAppointmentSettingModel accountAppointmentSetting = await accountAppointmentSettingReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // When account.Settings is null, the ?. operator yields null, so the calculator runs
            // without a time zone; the third argument is always null here.
            accountAppointmentSettingPropertyCalculator.AddProperties(accountAppointmentSetting, account.Settings?.TimeZoneId, null);

            return accountAppointmentSetting;
        }

        public async Task<PagedResult<AccountAppointmentSettingModel>> HandleAsync(AccountAppointmentSettingGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var accountAppointmentSettings = await accountAppointmentSettingReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // A null or empty Items list skips the loop, and the page is returned as the reader
            // gave it.
            if (accountAppointmentSettings.Items != null && accountAppointmentSettings.Items.Any())
            {
                foreach (AccountAppointmentSettingModel accountAppointmentSetting in accountAppointmentSettings.Items)
                {
                    // No account is loaded per item, so each model gets its calculated properties
                    // without a time zone, unlike the by-id path.
                    accountAppointmentSettingPropertyCalculator.AddProperties(accountAppointmentSetting, null, null);
                }
            }

            return accountAppointmentSettings;
        }

        public async Task<IEnumerable<AccountAppointmentSettingAppointmentTypeModel>> HandleAsync(AccountAppointmentSettingGetAllAppointmentTypesQuery query, CancellationToken cancellationToken = default)
        {
            // Going through the by-id overload validates query.Id and applies the account time
            // zone to the calculated properties.
            AccountAppointmentSettingModel accountAppointmentSetting = await HandleAsync(new AccountAppointmentSettingGetByIdQuery
            {
                Id = query.Id
            }).ConfigureAwait(false);

            IEnumerable<AccountAppointmentSettingAppointmentTypeModel> filtered = accountAppointmentSetting.AppointmentTypes;
            // Filtering runs only when Archived has a value and types exist; e.g. Archived = false
            // on types A (archived) and B (active) keeps only B.
            if (query.Archived.HasValue && filtered != null && filtered.Any())
            {
                filtered = filtered.Where(t => t.Archived == query.Archived.Value).ToList();
            }

            // A setting with null AppointmentTypes yields an empty list, never null.
            return filtered ?? new List<AccountAppointmentSettingAppointmentTypeModel>();
        }

        public async Task<AccountAppointmentSettingAppointmentTypeModel> HandleAsync(AccountAppointmentSettingGetAppointmentTypeByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Both ids are checked before anything is loaded, so a missing AppointmentTypeId fails
            // without a read.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.AppointmentTypeId, nameof(query.AppointmentTypeId));

            AccountAppointmentSettingModel accountAppointmentSetting = await HandleAsync(new AccountAppointmentSettingGetByIdQuery
            {
                Id = query.Id
            }).ConfigureAwait(false);

            // SingleOrDefault throws if two types share the requested Id; a null AppointmentTypes
            // list or no match gives null and falls to the not-found case.
            var appointmentType = accountAppointmentSetting.AppointmentTypes?.SingleOrDefault(t => t.Id == query.AppointmentTypeId);
            if (appointmentType == null)
            {
                // The message joins both ids with a dot, e.g. setting s1 and type t2 give
                // "Appointment Type s1.t2 not found.".
                throw new ObjectNotFoundException($"Appointment Type {query.Id}.{query.AppointmentTypeId} not found.");
            }

            return appointmentType;
        }
    }
}
