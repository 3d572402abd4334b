/*
 * Bundles an availability schedule: weekly days, dated custom openings and dated exclusions, each
 * built from the model into domain objects as the constructor runs. Days are ordered by DayOfWeek
 * and must have unique ids. Custom openings and exclusions are each ordered by StartDate and
 * rejected if two neighbours overlap. A missing or empty list in any of the three is stored as
 * null, so consumers must check for null rather than emptiness. Building a day entity also
 * validates its id and blocks, so a bad day makes this constructor throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects
{
    public class AccountAppointmentSettingAvailabilityValueObject
    {
        private AccountAppointmentSettingAvailabilityValueObject()
        {
        }

        public AccountAppointmentSettingAvailabilityValueObject(AccountAppointmentSettingAvailabilityModel model)
        {
            // The Select is lazy, so the day entities and their validation are created only when
            // SortDays enumerates it.
            Days = SortDays(model.Days?.Select(d => new AccountAppointmentSettingAvailabilityDayEntity(d)));
            CustomOpenings = ValidateNoOverlapAndOrderCustomOpenings(model.CustomOpenings?.Select(o => new AccountAppointmentSettingAvailabilityCustomOpeningValueObject(o)).ToList());
            Exclusions = ValidateNoOverlapAndOrderExclusions(model.Exclusions?.Select(e => new AccountAppointmentSettingAvailabilityExclusionValueObject(e)).ToList());
        }

        private IEnumerable<AccountAppointmentSettingAvailabilityDayEntity> days;
        public IEnumerable<AccountAppointmentSettingAvailabilityDayEntity> Days
        {
            get => days;
            private set
            {
                if (value == null || !value.Any())
                {
                    days = null;
                    return;
                }
                
                // Duplicate weekdays are caught by comparing distinct ids with the total count.
                // Monday, Monday, Friday gives 2 against 3 and throws.
                if (value.Select(c => c.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Day ids must be unique.");
                }

                days = value;
            }
        }

        public IEnumerable<AccountAppointmentSettingAvailabilityCustomOpeningValueObject> CustomOpenings { get; private set; }
        public IEnumerable<AccountAppointmentSettingAvailabilityExclusionValueObject> Exclusions { get; private set; }

        private IEnumerable<AccountAppointmentSettingAvailabilityCustomOpeningValueObject> ValidateNoOverlapAndOrderCustomOpenings(IEnumerable<AccountAppointmentSettingAvailabilityCustomOpeningValueObject> customOpenings)
        {
            if (customOpenings == null || !customOpenings.Any())
            {
                return null;
            }

            customOpenings = customOpenings.OrderBy(o => o.StartDate).ToList();

            if (customOpenings.Count() == 1)
            {
                return customOpenings;
            }

            // Sorted by StartDate first, so comparing each opening with the next finds any
            // overlap. An opening whose EndDate equals the next StartDate passes. Exclusions
            // follow the same rule, and each list is checked only against itself.
            for (var i = 0; i < customOpenings.Count() - 1; i++)
            {
                if (customOpenings.ElementAt(i).EndDate > customOpenings.ElementAt(i + 1).StartDate)
                {
                    throw new InvalidAccountAppointmentSettingAvailabilityCustomOpeningsOverlapException($"Overlap found between two custom openings {customOpenings.ElementAt(i).StartDate}-{customOpenings.ElementAt(i).EndDate} and {customOpenings.ElementAt(i+ 1).StartDate}-{customOpenings.ElementAt(i+ 1).EndDate}");
                }
            }

            return customOpenings;
        }

        private IEnumerable<AccountAppointmentSettingAvailabilityExclusionValueObject> ValidateNoOverlapAndOrderExclusions(IEnumerable<AccountAppointmentSettingAvailabilityExclusionValueObject> exclusions)
        {
            if (exclusions == null || !exclusions.Any())
            {
                return null;
            }

            exclusions = exclusions.OrderBy(o => o.StartDate).ToList();

            if (exclusions.Count() == 1)
            {
                return exclusions;
            }

            for (var i = 0; i < exclusions.Count() - 1; i++)
            {
                if (exclusions.ElementAt(i).EndDate > exclusions.ElementAt(i + 1).StartDate)
                {
                    throw new InvalidAccountAppointmentSettingAvailabilityExclusionsOverlapException($"Overlap found between two exclusions {exclusions.ElementAt(i).StartDate}-{exclusions.ElementAt(i).EndDate} and {exclusions.ElementAt(i+ 1).StartDate}-{exclusions.ElementAt(i+ 1).EndDate}");
                }
            }

            return exclusions;
        }

        /// <summary>
        /// Returns null or an empty sequence unchanged, and the Days setter then turns either into
        /// null.
        /// </summary>
        private IEnumerable<AccountAppointmentSettingAvailabilityDayEntity> SortDays(IEnumerable<AccountAppointmentSettingAvailabilityDayEntity> days)
        {
            if (days == null || !days.Any())
            {
                return days;
            }

            // Enum.Parse yields a boxed DayOfWeek, which the default comparer orders by underlying
            // value, so Sunday (0) comes first and Saturday (6) last.
            return days.OrderBy(d => Enum.Parse(typeof(DayOfWeek), d.Id)).ToList();
        }
    }
}
