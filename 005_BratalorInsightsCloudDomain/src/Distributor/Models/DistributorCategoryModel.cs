/*
 * Describes one distributor category: a required name, an archive flag and optional client
 * restrictions. The constructor explicitly starts Archived at false. Instances sit in the
 * Categories list of the distributor model, and the query handler may translate their names in
 * place.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorCategoryModel
    {
        public DistributorCategoryModel()
        {
            this.Archived = false;
        }

        /// <summary>
        /// This is the only optional property when creating a new distributor
        /// </summary>
        [Identifier("Categories")]
        [Required]
        public string? Id { get; set; }

        [Required]
        public string Name { get; set; } = default!;
        
        public bool Archived { get; set; }

        public ClientRestrictionsModel? ClientRestrictions { get; set; }
    }
}
