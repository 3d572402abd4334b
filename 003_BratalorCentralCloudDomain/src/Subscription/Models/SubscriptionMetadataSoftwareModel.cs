/*
 * Carries software licensing details for a subscription: two license id slots, optional id lists,
 * library names per product and four status flags. Every reference property is nullable, so
 * readers must allow any of them to be absent.
 */
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionMetadataSoftwareModel
    {
        #region Properties
        public string? LicenseId { get; set; }

        public string? LicenseId2 { get; set; }

        public IEnumerable<string>? SplitComboOldLicenseIds { get; set; }

        public string? BalanceLibrary { get; set; }

        public string? Compass2Library { get; set; }

        public string? Compass5Library { get; set; }

        public string? LinkProductLibrary { get; set; }

        public string? InsightsLibrary { get; set; }

        public IEnumerable<string>? ProAddons { get; set; }

        /// <summary>
        /// These flags are plain bools, so an unset flag reads as false rather than absent.
        /// </summary>
        public bool LicenseError { get; set; }

        public bool WaitingOnCredentials { get; set; }

        public bool WaitingOnPrescription { get; set; }

        public bool SplitCombo { get; set; }
        #endregion
    }
}
