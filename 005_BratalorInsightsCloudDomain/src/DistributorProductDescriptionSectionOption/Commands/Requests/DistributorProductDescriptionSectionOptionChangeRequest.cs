/*
 * Gives one option a new name and archived flag. The name must stay unique ignoring case, apart
 * from the option itself.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests
{
    public class DistributorProductDescriptionSectionOptionChangeRequest : IDistributorProductDescriptionSectionOptionRequest
    {
        [Required]
        public string Name { get; set; }

        public bool Archived { get; set; }
    }
}
