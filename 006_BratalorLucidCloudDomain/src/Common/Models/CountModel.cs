namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// A count alone, for callers that need no list.
/// </summary>
public class CountModel
{
    public int Count { get; set; }
}
