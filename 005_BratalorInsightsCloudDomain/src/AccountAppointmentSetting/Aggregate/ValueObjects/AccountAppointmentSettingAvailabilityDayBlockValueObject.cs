/*
 * Models a block within one day as offsets from midnight. Start must lie in [0, 24h) and End in
 * (0, 24h], Start must be strictly less than End, and both must pass the 15-minute resolution
 * check.
 */
using System;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects
{
    public class AccountAppointmentSettingAvailabilityDayBlockValueObject
    {
        private TimeSpan start;
        private TimeSpan end;

        private AccountAppointmentSettingAvailabilityDayBlockValueObject() { }

        public AccountAppointmentSettingAvailabilityDayBlockValueObject(AccountAppointmentSettingAvailabilityDayBlockModel model)
        {
            // Compares the raw model values before either setter runs, so an inverted block fails
            // with InvalidOperationException rather than a setter's ArgumentException.
            if (model.Start >= model.End)
                throw new InvalidOperationException("Block end must be greater than blok start");

            Start = model.Start;
            End = model.End;
        }

        public TimeSpan Start
        {
            get => start;
            private set
            {
                if (value < TimeSpan.Zero)
                    throw new ArgumentException("Block start must be greater than are equal to 0");

                // 24 hours is rejected as a start but accepted as an end, so a block can run up to
                // midnight, for example from 22:00 to 24:00.
                if (value >= TimeSpan.FromHours(24))
                    throw new ArgumentException("Block start must be less than 24 hours");

                TimeSpanResolutionValidator.Validate15MinutesResolution(value, nameof(Start));
                start = value;
            }
        }

        public TimeSpan End
        {
            get => end;
            private set
            {
                // Zero is rejected as an end, which also follows from the start being at least
                // zero and strictly below the end.
                if (value <= TimeSpan.Zero)
                    throw new ArgumentException("Block end must be greater than 0");

                if (value > TimeSpan.FromHours(24))
                    throw new ArgumentException("Block end must be less than are equal to 24 hours");

                TimeSpanResolutionValidator.Validate15MinutesResolution(value, nameof(End));
                end = value;
            }
        }
    }
}
