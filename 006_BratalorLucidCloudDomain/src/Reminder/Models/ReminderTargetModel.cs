/*
 * Target a reminder points at: a required account, optionally narrowed by a client and a scan.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Models
{
    public class ReminderTargetModel
    {
        [Required]
        public string AccountId { get; set; } = default!;

        public string? ClientId { get; set; }

        public string? ScanId { get; set; }
    }
}
