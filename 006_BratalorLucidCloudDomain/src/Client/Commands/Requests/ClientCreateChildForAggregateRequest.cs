/*
 * Creates a child client under ParentId. The aggregate leaves contact info null, which the child
 * rule requires, and no age check is applied to children.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientCreateChildForAggregateRequest : IClientRequest
    {
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public string ParentId { get; set; }

        public ImageReferenceModel Image { get; set; }
    }
}
