/*
 * Carries the title and optional body of a new note; there is no archived flag, since new notes
 * start unarchived.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests
{
    public class ClientNoteCreateRequest : IClientNoteRequest
    {
        [Required]
        [MaxLength(100)]
        public string Title { get; set; }

        [MaxLength(2000)]
        public string Body { get; set; }
    }
}
