/*
 * Read model of a stored reminder: its id, ETag and aggregate info, the target it belongs to, its
 * type, a single next date and a sequence of dates. Every property carries Required, so
 * data-annotation validation rejects a model with any of them unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Models
{
    public class ReminderModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; } = default!;

        [Required]
        public string ETag { get; set; } = default!;

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; } = default!;

        [Required]
        public ReminderTargetModel Target { get; set; } = default!;

        [Required]
        public ReminderTypeEnum Type { get; set; } = default!;

        [Required]
        public DateTime NextDate { get; set; } = default!;

        [Required]
        public IEnumerable<DateTime> Dates { get; set; } = default!;
    }
}
