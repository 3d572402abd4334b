/*
 * Derives read-only account values from stored account data and writes them onto the passed model
 * in place. These values are a license kill date two days after expiration, a license status
 * measured against a supplied UTC time, and a flag for agreement to the current terms version. It
 * also merges the license addons into program, feature, professional and distributor summaries.
 * AddProperties sets all of them, while AddLicenseProperties sets only the license-related subset.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using System;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties
{
    public class AccountPropertyCalculator
    {
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;

        public AccountPropertyCalculator(IDistributorJalrezaConfig distributorJalrezaConfig)
        {
            this.distributorJalrezaConfig = distributorJalrezaConfig;
        }

        /// <summary>
        /// The kill date must be set before the status, because AddStatus reads it to tell PastDue
        /// from Inactive.
        /// </summary>
        public void AddProperties(AccountModel model, DateTime utcNow, int? currentTermsAndConditionsVersion = null)
        {
            AddKillDate(model.License?.Expiration);
            AddStatus(model.License, utcNow);
            AddTermsAndConditionsAgreedToCurrent(model, currentTermsAndConditionsVersion);
            AddLicenseAddonSummary(model.License, model.Settings);
        }

        private void AddKillDate(AccountLicenseExpirationModel model)
        {
            if (model == null)
                return;

            // Example: an expiration on day 10 gives a kill date on day 12, and the value is
            // recomputed on every call.
            model.KillDate = model.Date.AddDays(2);
        }

        public void AddLicenseProperties(AccountModel model, DateTime utcNow)
        {
            AddKillDate(model.License?.Expiration);
            AddStatus(model.License, utcNow);
            AddLicenseAddonSummary(model.License, model.Settings);
        }

        /// <summary>
        /// Flattens the addons' program and feature ids into distinct lists, storing null rather
        /// than an empty list, and sets IsProfessional when any addon has it. For example, addons
        /// with programs [compass, methylation] and [compass] give [compass, methylation].
        /// </summary>
        private void AddLicenseAddonSummary(AccountLicenseModel model, AccountSettingsModel accountSettings)
        {
            if (model?.Addons == null || !model.Addons.Any())
            {
                model.ProgramIds = null;
                model.FeatureIds = null;
                model.IsProfessional = false;
            }
            else
            {
                model.ProgramIds = model.Addons
                    .Where(a => a.ProgramIds != null && a.ProgramIds.Any())
                    .SelectMany(a => a.ProgramIds)
                    .Distinct()
                    .ToList();

                if (model.ProgramIds != null && !model.ProgramIds.Any())
                    model.ProgramIds = null;

                model.FeatureIds = model.Addons
                    .Where(a => a.FeatureIds != null && a.FeatureIds.Any())
                    .SelectMany(a => a.FeatureIds)
                    .Distinct()
                    .ToList();

                if (model.FeatureIds != null && !model.FeatureIds.Any())
                    model.FeatureIds = null;

                model.IsProfessional = model.Addons.Any(a => a.IsProfessional);
            }

            // Runs after the summary because the distributor ids are derived from the ProgramIds
            // just computed.
            AddLicenseDistributorIds(model, accountSettings);
        }

        private void AddLicenseDistributorIds(AccountLicenseModel license, AccountSettingsModel accountSettings)
        {
            if (license.ProgramIds == null || !license.ProgramIds.Any())
            {
                license.DistributorIds = null;
            }
            else
            {
                // A set, so the compass distributor and the configured one appear only once if
                // they are equal.
                var distributorIds = new System.Collections.Generic.HashSet<string>();

                if (license.ProgramIds.Any(p => p == "compass"))
                {
                    if (accountSettings.Compass?.DistributorId != null)
                        distributorIds.Add(accountSettings.Compass.DistributorId);
                }

                if (license.ProgramIds.Any(p => p == "methylation"))
                {
                    distributorIds.Add(distributorJalrezaConfig.DistributorId);
                }

                // With no methylation program, a compass program but no compass distributor id,
                // the set stays empty and null is stored.
                license.DistributorIds = distributorIds.Any() ? distributorIds : null;
            }
        }

        /// <summary>
        /// With utcNow one day past expiration and the kill date still one day ahead, the status is
        /// PastDue; at or after the kill date it is Inactive; no expiration means Active.
        /// </summary>
        private void AddStatus(AccountLicenseModel model, DateTime utcNow)
        {
            if (model.Expiration == null)
            {
                model.Status = AccountLicenseStatusEnum.Active;
                return;
            }

            if (model.Expiration.Date > utcNow)
            {
                model.Status = AccountLicenseStatusEnum.Active;
                return;
            }

            if (model.Expiration.KillDate > utcNow)
            {
                model.Status = AccountLicenseStatusEnum.PastDue;
                return;
            }

            model.Status = AccountLicenseStatusEnum.Inactive;
        }

        private void AddTermsAndConditionsAgreedToCurrent(AccountModel model, int? currentTermsAndConditionsVersion)
        {
            if (model.TermsAndConditions == null)
                model.TermsAndConditions = new AccountTermsAndConditionsModel();

            bool agreedToCurrent = false;

            // An agreement to any version at or above the current one counts, so agreements 2 and
            // 3 give true for current 3 and false for current 4; no current version gives false.
            if (model.TermsAndConditions.Agreements != null && model.TermsAndConditions.Agreements.Any() && currentTermsAndConditionsVersion.HasValue)
                agreedToCurrent = model.TermsAndConditions.Agreements.Any(a => a.Version >= currentTermsAndConditionsVersion.Value);

            model.TermsAndConditions.AgreedToCurrent = agreedToCurrent;
        }
    }
}
