/*
 * Paged list query for reminders, with filters on account, client, scan, reminder type and a
 * window on the next date. Type and both date bounds are nullable, so leaving them unset is
 * distinct from a default enum or date value.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Queries
{
    [Identifier("Reminders")]
    public class ReminderGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; } = default!;

        public string AccountId { get; set; } = default!;

        public string ClientId { get; set; } = default!;

        public string ScanId { get; set; } = default!;

        public ReminderTypeEnum? Type { get; set; } = default!;

        public DateTime? NextDateOnOrAfter { get; set; } = default!;

        public DateTime? NextDateBefore { get; set; } = default!;
    }
}
