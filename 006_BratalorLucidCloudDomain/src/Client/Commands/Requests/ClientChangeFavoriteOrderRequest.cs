/*
 * Carries a sequence of client ids as its only payload.
 */
using System.Collections.Generic;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeFavoriteOrderRequest : IClientRequest
    {
        public IEnumerable<string> ClientIds { get; set; }
    }
}
