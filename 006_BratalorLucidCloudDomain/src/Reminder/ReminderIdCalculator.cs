/*
 * Builds a reminder id purely from its target and reminder type, so the same inputs give the same
 * id string.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;

namespace Bratalor.Lucid.Cloud.Domain.Reminder
{
    public static class ReminderIdCalculator
    {
        /// <summary>
        /// Joins AccountId, then ClientId and ScanId only when non-empty, then the lowercased type
        /// name, all with hyphens; e.g. AccountId "acc", ClientId "cli" and no ScanId give
        /// "acc-cli-" followed by the lowercased type name.
        /// </summary>
        public static string CalculateId(ReminderTargetModel target, ReminderTypeEnum type)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            RequiredStringValidator.Validate(target.AccountId, nameof(target.AccountId));

            var id = target.AccountId;

            if (!string.IsNullOrEmpty(target.ClientId))
            {
                id += "-" + target.ClientId;
            }

            if (!string.IsNullOrEmpty(target.ScanId))
            {
                id += "-" + target.ScanId;
            }

            id += "-" + type.ToString().ToLowerInvariant();

            return id;
        }
    }
}
