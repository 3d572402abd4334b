/*
 * Pairs a client group with summaries of its clients. Clients stays null when the group lists no
 * client ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Models
{
    public class ClientGroupWithDetailsModel
    {
        [Required]
        public ClientGroupModel ClientGroup { get; set; }
        public IEnumerable<ClientSummaryModel> Clients { get; set; }
    }
}
