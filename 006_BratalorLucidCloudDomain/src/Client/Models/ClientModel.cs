/*
 * Describes a stored client aggregate under IAggregateModel. Its identity is an account id plus an
 * id, with an ETag and aggregate info alongside. It also holds required person info and an
 * optional image, contact info, parent id and remote-client data. Data annotation attributes mark
 * which members validation treats as required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientModel : IAggregateModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        [Required]
        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        public ImageReferenceModel Image { get; set; }

        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        /// <summary>
        /// Optional
        /// </summary>
        public ClientContactInfoModel ContactInfo { get; set; }

        /// <summary>
        /// Optional
        /// </summary>
        public string ParentId { get; set; }
        
        /// <summary>
        /// Optional
        /// </summary>
        public ClientRemoteClientModel RemoteClient { get; set; }
        
        /// <summary>
        /// Required on a non-nullable bool never fails, since the value is always true or false.
        /// </summary>
        [Required]
        public bool IsFavorite { get; set; }
        
        public bool Archived { get; set; }
    }
}
