/*
 * Replaces contact info, person info and the optional image. The aggregate rebuilds each value
 * object and then rechecks the parent and child rules.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeForAggregateRequest : IClientRequest
    {
        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }

        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        public ImageReferenceModel Image { get; set; }
    }
}
