/*
 * Models a custom opening as a date-time range. The constructor requires the start to be strictly
 * before the end, and each setter requires its time of day to pass the 15-minute resolution check.
 */
using System;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects
{
    public class AccountAppointmentSettingAvailabilityCustomOpeningValueObject
    {
        private DateTime startDate;
        private DateTime endDate;

        private AccountAppointmentSettingAvailabilityCustomOpeningValueObject() { }

        public AccountAppointmentSettingAvailabilityCustomOpeningValueObject(AccountAppointmentSettingAvailabilityCustomOpeningModel model)
        {
            // Equal values are rejected too, so an opening from 09:00 to 09:00 on the same day
            // throws; this check runs before either setter.
            if (model.StartDate >= model.EndDate)
                throw new ArgumentException(nameof(StartDate) + " must be before " + nameof(EndDate));

            StartDate = model.StartDate;
            EndDate = model.EndDate;
        }

        public DateTime StartDate
        {
            get => startDate;
            private set
            {
                // Only the time-of-day part is checked, so any calendar date is accepted.
                TimeSpanResolutionValidator.Validate15MinutesResolution(value.TimeOfDay, nameof(StartDate));
                startDate = value;
            }
        }

        public DateTime EndDate
        {
            get => endDate;
            private set
            {
                TimeSpanResolutionValidator.Validate15MinutesResolution(value.TimeOfDay, nameof(EndDate));
                endDate = value;
            }
        }
    }
}
