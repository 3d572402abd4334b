/*
 * Lists the notes of one client, paged by PageParameters. Archived is nullable and can be left
 * unset, and ClientNoteQueryHandler checks AccountId and ClientId.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Queries
{
    [Identifier("ClientNotes")]
    public class ClientNoteGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }

        public bool? Archived { get; set; }
    }
}
