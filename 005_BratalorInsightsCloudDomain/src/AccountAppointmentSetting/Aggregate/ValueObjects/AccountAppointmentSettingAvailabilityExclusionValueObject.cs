/*
 * Models an exclusion as a date-time range. The constructor rejects any start that is not strictly
 * before the end, and each setter requires its time of day to pass the 15-minute resolution check.
 */
using System;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects
{
    public class AccountAppointmentSettingAvailabilityExclusionValueObject
    {
        private DateTime startDate;
        private DateTime endDate;

        private AccountAppointmentSettingAvailabilityExclusionValueObject() { }

        public AccountAppointmentSettingAvailabilityExclusionValueObject(AccountAppointmentSettingAvailabilityExclusionModel model)
        {
            // Equal start and end values throw as well, so an exclusion always covers a span
            // longer than zero.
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
                // Only TimeOfDay is validated, so the date part may be any day, and a range may
                // cross midnight.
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
