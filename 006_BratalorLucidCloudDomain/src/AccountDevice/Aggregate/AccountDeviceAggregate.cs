/*
 * Models one device registered to an account. The constructor builds it from a create request,
 * with validated identifiers and a device entity copied from the request's model. Refresh updates
 * the app version, the device's OS version and name, and LastUsed; deactivate records a timestamp.
 * LastUsed and LastDeactivationDate together decide, through AccountDevicePropertyCalculator,
 * whether the device counts as active, so refreshing and deactivating both affect that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Aggregate.Entities;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.CalculatedProperties;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Aggregate
{
    public class AccountDeviceAggregate : IAggregate
    {
        private string id;
        private string accountId;
        private string appVersion;
        private AccountDeviceDeviceEntity device;

        [Identifier("AccountDevices")]
        public string Id { get => id; private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value; }
        }

        public string AccountId { get => accountId; private set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value; }
        }

        public string AppVersion { get => appVersion; private set
            {
                RequiredStringValidator.Validate(value, nameof(AppVersion));
                appVersion = value; }
        }

        public AccountDeviceDeviceEntity Device { get => device;
            private set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(Device));
                device = value;
            }
        }

        public DateTime LastUsed { get; set; }

        private AccountDeviceAggregate()
        {
        }

        public AccountDeviceAggregate(AccountDeviceCreateRequest request)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            // Checked before the id is computed, because CalculateId reads Device.Platform and
            // Device.Id.
            if (request.Device is null)
                throw new ArgumentNullException(nameof(Device));

            Id = AccountDeviceIdCalculator.CalculateId(request.AccountId, request.Device.Platform, request.Device.Id);
            AccountId = request.AccountId;
            AppVersion = request.AppVersion;
            Device = request.Device == null ? null : new AccountDeviceDeviceEntity(request.Device);
            LastUsed = DateTime.UtcNow;
        }

        public void Apply(AccountDeviceRefreshRequest request)
        {
            AppVersion = request.AppVersion;
            // Only the device's OS version and name change here; its id, platform, model,
            // manufacturer and idiom stay as created.
            Device.Apply(request.Device);
            LastUsed = DateTime.UtcNow;
        }

        public DateTime? LastDeactivationDate { get; set; }

        public IEnumerable<DateTime> DeactivationDates { get; set; }

        public void Apply(AccountDeviceDeactivateRequest request)
        {
            // Active state is derived from the last deactivation and the last use, and
            // deactivation is refused unless that calculation reports the device as active.
            if (!AccountDevicePropertyCalculator.IsActive(LastDeactivationDate, LastUsed))
                throw new InvalidOperationException("Cannot deactivate an inactive device.");

            LastDeactivationDate = DateTime.UtcNow;
            // A null history counts as empty. The new date is appended and the whole list is
            // re-sorted newest first; for example, existing t2, t1 plus a new t3 gives t3, t2, t1.
            var deactivationDates = new List<DateTime>();
            if (DeactivationDates is not null)
                deactivationDates.AddRange(DeactivationDates);
            deactivationDates.Add(LastDeactivationDate.Value);
            DeactivationDates = deactivationDates.OrderByDescending(d => d).ToList();
        }
    }
}
