using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

/// <summary>
/// One emotional indication by its required name.
/// </summary>
public class EmotionalIndicationGetByNameQuery
{
    [Required]
    public string Name { get; set; }
}
