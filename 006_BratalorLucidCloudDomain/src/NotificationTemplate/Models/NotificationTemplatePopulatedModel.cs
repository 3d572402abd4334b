/*
 * Pairs a template id and version with a required notification target and an optional subject and
 * body; NotificationTemplateId starts as null despite its non-nullable type.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models
{
    public class NotificationTemplatePopulatedModel
    {
        public string NotificationTemplateId { get; set; } = default!;

        public int NotificationTemplateVersion { get; set; }

        public string? Subject { get; set; }

        public string? Body { get; set; }

        [Required]
        public NotificationTargetEnum Target { get; set; }
    }
}
