using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using System;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.CalculatedProperties
{
    /// <summary>
    /// Fills in derived values on the model in place. It clears kinds, removes entries that have
    /// ended, sets CanAcceptAppointment, and then orders the appointment types.
    /// </summary>
    public class AccountAppointmentSettingPropertyCalculator
    {
        private readonly IIANATimeZones ianaTimeZones;

        public AccountAppointmentSettingPropertyCalculator(IIANATimeZones ianaTimeZones)
        {
            this.ianaTimeZones = ianaTimeZones;
        }

        public void AddProperties(AccountAppointmentSettingModel model, string timeZoneId, DateTime? utcNow = default)
        {
            // A caller can pass a fixed utcNow so that the past-entry cutoff is repeatable.
            if (!utcNow.HasValue)
                utcNow = DateTime.UtcNow;
            // The kind is cleared first because IsInPast throws for any date whose Kind is not
            // Unspecified; removing this step would make stored Utc or Local dates fail there.
            NormalizeAvailablityDatesToUnspecifiedKind(model.Availability);
            // This runs before SetCanAcceptAppointment, so custom openings that have already ended
            // do not count as availability.
            RemovePastAvailablityEntries(model.Availability, timeZoneId, utcNow.Value);
            SetCanAcceptAppointment(model);
            SortAppointmentTypes(model);
        }

        /// <summary>
        /// Sort the appointment types by name first and then by custom order so that it can be consumed by any UI quickly
        /// </summary>
        private void SortAppointmentTypes(AccountAppointmentSettingModel model)
        {
            if (model.AppointmentTypes == null || !model.AppointmentTypes.Any())
                return;

            // Sort by name first
            model.AppointmentTypes = model.AppointmentTypes.OrderBy(t => t.Name).ToList();

            if (model.AppointmentTypeCustomOrder == null || !model.AppointmentTypeCustomOrder.Any())
                return;

            // Create dictionary with appointment type objects
            var appointmentTypesById = model.AppointmentTypes.ToDictionary(o => o.Id);

            var ordered = new System.Collections.Generic.List<AccountAppointmentSettingAppointmentTypeModel>();
            var seen = new System.Collections.Generic.HashSet<string>();

            // Build from saved order
            foreach (var id in model.AppointmentTypeCustomOrder)
            {
                // A repeated id in the saved order is placed only at its first position.
                if (seen.Contains(id)) continue;
                // Saved ids with no matching appointment type are skipped.
                if (!appointmentTypesById.ContainsKey(id)) continue;
                ordered.Add(appointmentTypesById[id]);
                seen.Add(id);
            }

            // Add any items not in custom order
            foreach (var t in model.AppointmentTypes)
            {
                if (seen.Contains(t.Id)) continue;
                ordered.Add(t);
                seen.Add(t.Id);
            }

            // Reorder list
            model.AppointmentTypes = ordered;
        }

        private void SetCanAcceptAppointment(AccountAppointmentSettingModel model)
        {
            // If the practice has no active appointment types they can't accept
            // any online appts. Otherwise, check for availability. 
            // If the practice has associate availabilities and
            // no practice-level availabilities, we will check just the
            // associate availabilities.
            if (model?.AppointmentTypes?.Where(t => !t.Archived)?.Any() != true)
            {
                model.CanAcceptAppointment = false;
                return;
            }

            var hasPracticeDayAvailability =
                model.Availability?.Days?.Where(d => d.Blocks != null && d.Blocks.Any())?.Any() == true;
            var hasPracticeCustomAvailability = model.Availability?.CustomOpenings?.Any() == true;

            if (hasPracticeDayAvailability || hasPracticeCustomAvailability)
            {
                model.CanAcceptAppointment = true;
                return;
            }

            // If we get to this point, they have appt types but no practice
            // availabilities - so we know they're having at least one associate's 
            // availabilities dragged up to the surface for the booking front end.
            // If there are no associate availabilities, they can't accept appointments.

            if (model.AssociateAvailabilities == null || !model.AssociateAvailabilities.Any())
            {
                model.CanAcceptAppointment = false;
                return;
            }

            // One associate with either blocks or custom openings is enough, and null associates
            // are skipped. Associates are checked only when the practice has no availability of
            // its own.
            foreach (var assoc in model.AssociateAvailabilities)
            {
                bool hasAssociateDayAvailability = assoc?.Availability?.Days?.Where(d => d.Blocks?.Any() == true)?.Any() == true;
                bool hasAssociateOpeningAvailability = assoc?.Availability?.CustomOpenings?.Any() == true;

                // If we find any availabilites among the practice's associates,
                // accept appointments.
                if (hasAssociateDayAvailability || hasAssociateOpeningAvailability)
                {
                    model.CanAcceptAppointment = true;
                    return;
                }
            }

            // Helas! No day availability!
            model.CanAcceptAppointment = false;
        }

        private void NormalizeAvailablityDatesToUnspecifiedKind(AccountAppointmentSettingAvailabilityModel availability)
        {
            if (availability == null)
                return;

            if (availability.CustomOpenings != null && availability.CustomOpenings.Any())
                foreach (var opening in availability.CustomOpenings)
                {
                    opening.StartDate = DateTime.SpecifyKind(opening.StartDate, DateTimeKind.Unspecified);
                    opening.EndDate = DateTime.SpecifyKind(opening.EndDate, DateTimeKind.Unspecified);
                }

            if (availability.Exclusions != null && availability.Exclusions.Any())
                foreach (var exclusion in availability.Exclusions)
                {
                    exclusion.StartDate = DateTime.SpecifyKind(exclusion.StartDate, DateTimeKind.Unspecified);
                    exclusion.EndDate = DateTime.SpecifyKind(exclusion.EndDate, DateTimeKind.Unspecified);
                }
        }

        private void RemovePastAvailablityEntries(AccountAppointmentSettingAvailabilityModel availability, string timeZoneId, DateTime utcNow)
        {
            if (availability == null)
                return;
            // With no zone, past entries are kept and empty lists are not set to null.
            if (timeZoneId == null)
                return;

            var windowsTimeZone = ianaTimeZones.GetWindowsTimeZone(timeZoneId);

            if (availability.CustomOpenings != null && availability.CustomOpenings.Any())
            {
                availability.CustomOpenings = availability.CustomOpenings.Where(o => !IsInPast(o.EndDate, windowsTimeZone, utcNow)).ToList();
                // An empty result is stored as null, so readers see either null or a non-empty
                // list and never an empty one.
                availability.CustomOpenings = !availability.CustomOpenings.Any() ? null : availability.CustomOpenings;
            }
            else
                availability.CustomOpenings = null;

            if (availability.Exclusions != null && availability.Exclusions.Any())
            {
                availability.Exclusions = availability.Exclusions.Where(e => !IsInPast(e.EndDate, windowsTimeZone, utcNow)).ToList();
                availability.Exclusions = !availability.Exclusions.Any() ? null : availability.Exclusions;
            }
            else
                availability.Exclusions = null;
        }

        private bool IsInPast(DateTime dateTime, TimeZoneInfo windowsTimeZone, DateTime utcNow)
        {
            if (dateTime.Kind != DateTimeKind.Unspecified)
                throw new ArgumentException("dateTime Kind must be Unspecified");

            // The end date is read as wall-clock time in the practice's zone. For example, an end
            // of 17:00 in a zone at UTC-5 becomes 22:00 UTC before it is compared.
            var opening = TimeZoneConverter.ConvertToUtc(dateTime, windowsTimeZone);
            return opening < utcNow;
        }
    }
}
