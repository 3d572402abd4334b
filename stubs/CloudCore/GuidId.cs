// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

public static class GuidId
{
    /// <summary>A new random id: a GUID in its 36-character "D" form.</summary>
    public static string GetNewId() => Guid.NewGuid().ToString("D");
}
