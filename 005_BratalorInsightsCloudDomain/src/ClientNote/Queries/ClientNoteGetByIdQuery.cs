/*
 * Names one note by account, client and note id; ClientNoteQueryHandler checks all three with
 * RequiredStringValidator.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Queries
{
    public class ClientNoteGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string ClientId { get; set; }

        [Identifier("ClientNotes")]
        public string Id { get; set; }
    }

}
