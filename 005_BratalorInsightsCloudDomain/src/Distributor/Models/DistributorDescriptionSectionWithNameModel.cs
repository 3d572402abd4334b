/*
 * Pairs a description section's required Id with its required display Name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorDescriptionSectionWithNameModel
    {
        [Required] public string Id { get; set; } = default!;
        [Required] public string Name { get; set; } = default!;
    }
}
