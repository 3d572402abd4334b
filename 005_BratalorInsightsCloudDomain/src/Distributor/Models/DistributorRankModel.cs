using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    /// <summary>
    /// A rank within a distributor; Order sets the sort position among that distributor's ranks.
    /// </summary>
    public class DistributorRankModel
    {
        public DistributorRankModel()
        {
            // New ranks start active.
            this.Archived = false;
        }

        /// <summary>
        /// This is the only optional property when creating a new distributor
        /// </summary>
        [Identifier("Ranks")]
        [Required]
        public string? Id { get; set; }

        [Required]
        public string Name { get; set; } = default!;
        
        [Required]
        public bool Archived { get; set; }

        /// <summary>
        /// Used to order ranks under one distributor
        /// </summary>
        [Required]
        public int Order { get; set; }
        
        public MasterAndHtmlImageModel? Image { get; set; }
    }
}
