/*
 * Carries a full replacement of a note's title, body and archived flag; the attribute limits match
 * the aggregate's own checks.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests
{
    public class ClientNoteChangeRequest : IClientNoteRequest
    {
        [Required]
        [MaxLength(100)]
        public string Title { get; set; }

        [MaxLength(2000)]
        public string Body { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
