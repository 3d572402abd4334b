namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

/// <summary>
/// SHELL
/// </summary>
public class EmotionalIndicationGetAllEventsWithDetailsQuery
{
}
