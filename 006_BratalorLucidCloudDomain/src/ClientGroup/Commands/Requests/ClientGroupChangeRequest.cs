/*
 * Request to replace a client group's name and client ids. The name is marked required; client ids
 * are not marked here.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests
{
    public class ClientGroupChangeRequest : IClientGroupRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }
        
        public IEnumerable<string> ClientIds { get; set; }
    }
}
