namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;

/// <summary>
/// SHELL
/// </summary>
public class EmotionalIndicationSummaryModel
{
}
