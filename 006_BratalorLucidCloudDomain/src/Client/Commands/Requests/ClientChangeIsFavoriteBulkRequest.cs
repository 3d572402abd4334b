/*
 * Carries two sequences of client ids, one for clients to mark favorite and one for clients to
 * unmark.
 */
using System.Collections.Generic;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeIsFavoriteBulkRequest : IClientRequest
    {
        public IEnumerable<string> FavoriteClientIds { get; set; }
        public IEnumerable<string> NotFavoriteClientIds { get; set; }
    }
}
