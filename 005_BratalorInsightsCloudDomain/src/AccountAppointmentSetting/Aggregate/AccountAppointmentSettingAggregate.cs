/*
 * Holds one account's appointment settings: appointment types, an optional custom display order of
 * their ids, account-wide availability, per-associate availability and client settings. Each
 * change comes in as a request object passed to one of the Apply overloads. Most overloads that
 * touch a collection copy it into a new list, check the request against it, and assign the list
 * back through a private setter. The setters enforce the collection rules: null or empty input is
 * stored as null, and duplicate ids throw ArgumentException, as do appointment-type names that
 * differ only in case. Apply methods raise ObjectNotFoundException or ObjectAlreadyExistsException
 * when an item is missing or already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate
{
    public class AccountAppointmentSettingAggregate : IAggregate
    {
        private string id;
        private IEnumerable<AccountAppointmentSettingAppointmentTypeEntity> appointmentTypes;
        private AccountAppointmentSettingAvailabilityValueObject availability;
        private IEnumerable<AccountAppointmentSettingAssociateAvailabilityEntity> associateAvailabilities;
        private AccountAppointmentSettingClientValueObject client;
        private IEnumerable<string> appointmentTypeCustomOrder;

        /// <summary>
        /// Leaves every field unset; only the public constructor validates Id and supplies a
        /// default Client and Availability.
        /// </summary>
        private AccountAppointmentSettingAggregate()
        {
        }

        [ZettaVision.CloudCore.Domain.Identifier("AccountAppointmentSettings")]
        public string Id
        {
            get => id;
            private set
            {
                // Runs on every assignment, including the one in the public constructor, so an
                // instance built that way always has an Id that passed this validator.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public AggregateInfoModel AggregateInfo { get; private set; }

        public IEnumerable<AccountAppointmentSettingAppointmentTypeEntity> AppointmentTypes
        {
            get => appointmentTypes;
            private set
            {
                // An empty sequence is normalised to null, so readers must test for null rather
                // than for an empty collection.
                if (value == null || !value.Any())
                {
                    appointmentTypes = null;
                    return;
                }

                // Duplicates are found by comparing the distinct count with the full count; for
                // ids "1", "2", "2" that is 2 against 3, so it throws.
                var checkIdValue = value.Select(c => c.Id).Distinct();
                if (checkIdValue.Count() != value.Count())
                {
                    throw new ArgumentException("Appointment type ids must be unique.");
                }

                // Names are compared after ToLowerInvariant, so "Consult" and "consult" count as
                // the same name.
                var checkNameValue = value.Select(c => c.Name.ToLowerInvariant()).Distinct();
                if (checkNameValue.Count() != value.Count())
                {
                    throw new ArgumentException("Appointment type names must be unique.");
                }

                appointmentTypes = value;
            }
        }

        public IEnumerable<string> AppointmentTypeCustomOrder
        {
            get => appointmentTypeCustomOrder;
            private set
            {
                if (value == null || !value.Any())
                {
                    appointmentTypeCustomOrder = null;
                    return;
                }

                // Only repetition is checked here; whether each id names an existing appointment
                // type is checked in the Apply overload that sets this order.
                var distinctValues = value.Distinct();
                if (distinctValues.Count() != value.Count())
                {
                    throw new ArgumentException("Appointment type ids must be unique for AppointmentTypeCustomOrder");
                }

                appointmentTypeCustomOrder = value;
            }
        }

        public AccountAppointmentSettingAvailabilityValueObject Availability
        {
            get => availability;
            private set => availability = value;
        }

        public IEnumerable<AccountAppointmentSettingAssociateAvailabilityEntity> AssociateAvailabilities
        {
            get => associateAvailabilities;
            private set
            {
                if (value == null || !value.Any())
                {
                    associateAvailabilities = null;
                    return;
                }

                // Each associate may have at most one availability entry, keyed by the entity Id.
                var distinctValues = value.Select(a => a.Id).Distinct();
                if (distinctValues.Count() != value.Count())
                {
                    throw new ArgumentException("Associate ids must be unique for AssociateAvailabilities");
                }

                associateAvailabilities = value;
            }
        }

        public AccountAppointmentSettingClientValueObject Client
        {
            get => client;
            // Client can never be set to null, unlike Availability, whose setter accepts any
            // value.
            private set => client = value ?? throw new ArgumentNullException(nameof(Client));
        }

        public AccountAppointmentSettingAggregate(AccountAppointmentSettingIdentifier identifier,
            AccountAppointmentSettingAddRequest request)
        {
            // Id is assigned first so that any later exception message already has the account id;
            // the client and availability start from fresh default models and there are no
            // appointment types.
            Id = identifier.Id;
            Client = new AccountAppointmentSettingClientValueObject(new AccountAppointmentSettingClientModel());
            Availability = new AccountAppointmentSettingAvailabilityValueObject(
                new AccountAppointmentSettingAvailabilityModel());
            AppointmentTypes = null;
        }

        public void Apply(AccountAppointmentSettingsChangeAppointmentTypeCustomOrderRequest request)
        {
            // An empty or missing order clears any stored custom order instead of being rejected.
            if (request.AppointmentTypeCustomOrder == null || !request.AppointmentTypeCustomOrder.Any())
            {
                AppointmentTypeCustomOrder = null;
                return;
            }

            // Stays empty when the account has no appointment types, so any non-empty order then
            // fails on its first id.
            var loadedAppointmentTypeIds = new HashSet<string>();
            if (AppointmentTypes != null && AppointmentTypes.Any())
            {
                loadedAppointmentTypeIds.UnionWith(AppointmentTypes.Select(t => t.Id));
            }

            foreach (var customTypeId in request.AppointmentTypeCustomOrder)
            {
                // The first unknown id throws and the stored order is left unchanged; duplicate
                // ids in the request are caught afterwards by the setter.
                if (!loadedAppointmentTypeIds.Contains(customTypeId))
                {
                    throw new ObjectNotFoundException(
                        $"Appointment Type {customTypeId} not found in account {Id}");
                }
            }

            AppointmentTypeCustomOrder = request.AppointmentTypeCustomOrder;
        }

        public void Apply(AccountAppointmentSettingChangeAvailabilityRequest request)
        {
            Availability = new AccountAppointmentSettingAvailabilityValueObject(request.Availability);
        }

        public void Apply(AccountAppointmentSettingAddAssociateAvailabilityRequest request)
        {
            // Works on a copy so the duplicate check happens before the stored collection is
            // replaced, and the setter validates the full new list.
            var associateAvailabilitiesList = AssociateAvailabilities == null || !AssociateAvailabilities.Any()
                ? new List<AccountAppointmentSettingAssociateAvailabilityEntity>()
                : new List<AccountAppointmentSettingAssociateAvailabilityEntity>(AssociateAvailabilities);

            if (associateAvailabilitiesList.Any())
            {
                var loadedAssociateAvailabilitiesIds =
                    new HashSet<string>(associateAvailabilitiesList.Select(a => a.Id));

                // Reports a repeated associate as ObjectAlreadyExistsException instead of the
                // setter's ArgumentException.
                if (loadedAssociateAvailabilitiesIds.Contains(request.AssociateId))
                {
                    throw new ObjectAlreadyExistsException(
                        $"Associate {request.AssociateId} availability already added in account {Id}");
                }
            }

            associateAvailabilitiesList.Add(new AccountAppointmentSettingAssociateAvailabilityEntity(request));
            AssociateAvailabilities = associateAvailabilitiesList;
        }

        public void Apply(AccountAppointmentSettingChangeAssociateAvailabilityRequest request)
        {
            if (AssociateAvailabilities == null || !AssociateAvailabilities.Any())
            {
                throw new ObjectNotFoundException(
                    $"Remote Account {request.AssociateId} not found in account {Id}");
            }

            var associateAvailabilitiesList =
                new List<AccountAppointmentSettingAssociateAvailabilityEntity>(AssociateAvailabilities);

            // SingleOrDefault would throw on more than one match, but the setter keeps ids unique,
            // so there is at most one.
            var loadedAssociateAvailability =
                associateAvailabilitiesList.SingleOrDefault(i => i.Id == request.AssociateId);
            if (loadedAssociateAvailability == null)
            {
                throw new ObjectNotFoundException(
                    $"Associate {request.AssociateId} availability not found in account {Id}");
            }

            // The entity is changed in place; reassigning the list afterwards runs the setter's
            // uniqueness check again.
            loadedAssociateAvailability.Apply(new AccountAppointmentSettingAssociateAvailabilityChangeRequest
            {
                Availability = request.Availability
            });

            AssociateAvailabilities = associateAvailabilitiesList;
        }

        public void Apply(AccountAppointmentSettingChangeClientRequest request)
        {
            Client = new AccountAppointmentSettingClientValueObject(request.Client);
        }

        public void Apply(AccountAppointmentSettingCreateAppointmentTypeRequest request)
        {
            var appointmentTypesList = new List<AccountAppointmentSettingAppointmentTypeEntity>();
            if (AppointmentTypes != null && AppointmentTypes.Any())
            {
                appointmentTypesList.AddRange(AppointmentTypes);
            }

            // Ids are numeric strings, and a new id is the largest existing one plus one: with ids
            // "1" and "4" the new type gets "5", and with none it gets "1"; an id that int.Parse
            // cannot read throws here.
            var nextId = 1;
            if (appointmentTypesList.Any())
            {
                nextId = appointmentTypesList.Max(t => int.Parse(t.Id)) + 1;
            }

            var entity = new AccountAppointmentSettingAppointmentTypeEntity(nextId.ToString(), request);

            // The name clash is checked only after the entity is built, so a duplicate name throws
            // with nothing added.
            if (appointmentTypesList.Any(i => i.Name.ToLowerInvariant() == request.Name.ToLowerInvariant()))
            {
                throw new ObjectAlreadyExistsException(
                    $"Appointment Type {request.Name} already exist in Account Appointment Setting {Id}");
            }

            appointmentTypesList.Add(entity);

            AppointmentTypes = appointmentTypesList;
        }

        public void
            Apply(AccountAppointmentSettingChangeAppointmentTypeRequest request)
        {
            if (AppointmentTypes == null || !AppointmentTypes.Any())
            {
                throw new ObjectNotFoundException(
                    $"Remote Account {request.Id} not found in account {Id}");
            }

            var appointmentTypesList =
                new List<AccountAppointmentSettingAppointmentTypeEntity>(AppointmentTypes);

            var loadedAppointmentType = appointmentTypesList.SingleOrDefault(i => i.Id == request.Id);
            if (loadedAppointmentType == null)
            {
                throw new ObjectNotFoundException(
                    $"Remote Account {request.Id} not found in account {Id}");
            }

            // A clash counts only when the name really changes: renaming "Consult" to "CONSULT"
            // passes, because the only case-insensitive match is the type itself.
            if (loadedAppointmentType.Name.ToLowerInvariant() != request.Request.Name.ToLowerInvariant()
                && appointmentTypesList.Any(i =>
                    i.Name.ToLowerInvariant() == request.Request.Name.ToLowerInvariant()))
            {
                throw new ObjectAlreadyExistsException(
                    $"Appointment Type {request.Request.Name} already exist in Account Appointment Setting {Id}");
            }

            // The entity is updated in place and AppointmentTypes is not reassigned, so the
            // setter's uniqueness checks do not run again here.
            loadedAppointmentType.Apply(request.Request);
        }
    }
}
