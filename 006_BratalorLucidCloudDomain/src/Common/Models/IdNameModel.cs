namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// An id with its display name.
/// </summary>
public class IdNameModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}
