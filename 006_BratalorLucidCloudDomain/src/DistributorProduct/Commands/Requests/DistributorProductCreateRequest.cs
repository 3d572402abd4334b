/*
 * Supplies every field the aggregate constructor assigns except DistributorId and Id, which come
 * from the identifier; unlike the change request it includes CategoryIds and RegionIds, which the
 * create handler checks against the distributor's own lists.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Input for creating a distributor's product; a new one is neither archived nor published.
/// </summary>
public class DistributorProductCreateRequest : IDistributorProductRequest
{
    [Required]
    public string Name { get; set; }

    public string Description { get; set; }

    public IEnumerable<DistributorProductDescriptionSectionModel> DescriptionSections { get; set; }

    [Required]
    public string Signature { get; set; }

    public IEnumerable<string> SystemIds { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }

    public IEnumerable<string> CategoryIds { get; set; }

    public IEnumerable<string> RegionIds { get; set; }
}
