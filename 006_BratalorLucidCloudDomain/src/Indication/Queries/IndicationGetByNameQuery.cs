using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries;

/// <summary>
/// One indication by its required name.
/// </summary>
public class IndicationGetByNameQuery
{
    [Required]
    public string Name { get; set; }
}
