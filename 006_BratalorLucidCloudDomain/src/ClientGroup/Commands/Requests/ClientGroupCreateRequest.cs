/*
 * Request to create a client group. Client ids are not marked required here, but the aggregate
 * rejects a null or empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests
{
    public class ClientGroupCreateRequest : IClientGroupRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }
        
        public IEnumerable<string> ClientIds { get; set; }
    }
}
