namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;

/// <summary>
/// The short form of a emotionalindication.
/// </summary>
public class EmotionalIndicationSummaryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
}
