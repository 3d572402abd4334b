/*
 * Requests the id to assign to a new note for one account and client; ClientNoteCommandHandler
 * sends it before building the aggregate.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Queries
{
    [Identifier("ClientNotes")]
    public class ClientNoteGetNextIdQuery
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }
    }
}
