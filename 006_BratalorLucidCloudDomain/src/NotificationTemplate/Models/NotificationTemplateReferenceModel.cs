/*
 * Points to one exact template version by Id and Version, both marked required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models
{
    public class NotificationTemplateReferenceModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public int Version { get; set; }
    }
}
