/*
 * Validates and holds a set of client booking settings: an Earliest window of up to one day, a
 * Latest window from a week to two years, a cancellation window, an optional buffer gap and
 * several boolean flags. The constructor first checks the cross-field rules on the raw model. It
 * then assigns each value through a setter that enforces that value's own range and resolution.
 * Assignment follows the order written, so the first failing setter decides which exception is
 * raised.
 */
using System;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects
{
    public class AccountAppointmentSettingClientValueObject
    {
        private AccountAppointmentSettingClientValueObject()
        {
        }

        public AccountAppointmentSettingClientValueObject(AccountAppointmentSettingClientModel model)
        {
            // Runs before the range checks, so with Earliest at 2 days and Latest at 1 day the
            // caller sees this message rather than a range error. Once both ranges pass, Latest is
            // at least 7 days and Earliest at most 1 day, so this check can only fail on
            // out-of-range input.
            if (model.Latest <= model.Earliest)
            {
                throw new InvalidOperationException("Latest must be greater than Earliest");
            }

            // Both location flags false throws. Either one true is enough.
            if (!model.AllowInPerson && !model.AllowRemote)
            {
                throw new InvalidOperationException("Must have at least one allowed location. See AllowInPerson and AllowRemote");
            }

            Earliest = model.Earliest;
            Latest = model.Latest;
            LatestCancellation = model.LatestCancellation;
            AllowRemote = model.AllowRemote;
            AllowInPerson = model.AllowInPerson;
            BufferGap = model.BufferGap;
            SendClientAppointmentReminders = model.SendClientAppointmentReminders;
            SendAccountAppointmentNotifications = model.SendAccountAppointmentNotifications;
        }

        public bool AllowRemote { get; private set; }
        public bool AllowInPerson { get; private set; }
        public bool SendClientAppointmentReminders { get; private set; }
        public bool SendAccountAppointmentNotifications { get; private set; }

        private TimeSpan latest;
        public TimeSpan Latest
        {
            get => latest;
            private set
            {
                // The allowed range is 7 to 730 days inclusive, and only values inside it reach
                // the one-day resolution check.
                if (value < TimeSpan.FromDays(7))
                {
                    throw new ArgumentException("Latest must be greater than or equal to 7 days");
                }
                
                if (value > TimeSpan.FromDays(730))
                {
                    throw new ArgumentException("Latest must be less than or equal to 730 days (2 years)");
                }

                TimeSpanResolutionValidator.ValidateOneDayResolution(value, nameof(Latest));
                latest = value;
            }
        }

        TimeSpan earliest;
        public TimeSpan Earliest
        {
            get => earliest;
            private set
            {
                // Zero is allowed, and exactly 24 hours passes because only values above one day
                // throw.
                if (value < TimeSpan.Zero)
                {
                    throw new ArgumentException("Earliest must be greater than or equal to 0");
                }
                
                if (value > TimeSpan.FromDays(1))
                {
                    throw new ArgumentException("Earliest must be less than or equal to 24 hours");
                }

                TimeSpanResolutionValidator.Validate15MinutesResolution(value, nameof(Earliest));
                earliest = value;
            }
        }

        private TimeSpan latestCancellation;
        public TimeSpan LatestCancellation
        {
            get => latestCancellation;
            private set
            {
                // The range is 0 to 14 days inclusive, checked before the one-hour resolution
                // check.
                if (value < TimeSpan.FromDays(0))
                {
                    throw new ArgumentException("Latest cancellation must be greater than or equal to 0 days");
                }
                
                if (value > TimeSpan.FromDays(14))
                {
                    throw new ArgumentException("Latest cancellation must be less than or equal to 14 days");
                }

                TimeSpanResolutionValidator.ValidateOneHourResolution(value, nameof(LatestCancellation));
                latestCancellation = value;
            }
        }

        private TimeSpan? bufferGap;
        public TimeSpan? BufferGap
        {
            get => bufferGap;
            private set
            {
                // Null means no buffer and skips every check. A set value must lie between 15
                // minutes and 1 hour inclusive, so 45 minutes passes the range and 10 minutes
                // throws.
                if (value == null)
                {
                    bufferGap = null;
                    return;
                }

                if (value < TimeSpan.FromMinutes(15))
                {
                    throw new ArgumentException("Buffer gap must be greater than or equal to 15");
                }
                
                if (value > TimeSpan.FromHours(1))
                {
                    throw new ArgumentException("Buffer gap must be less than or equal to 1 hour");
                }

                TimeSpanResolutionValidator.Validate15MinutesResolution((TimeSpan)value, nameof(BufferGap));
                bufferGap = value;
            }
        }
    }
}
