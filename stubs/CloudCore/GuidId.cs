// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

public static class GuidId
{
    /// <summary>A new random id: a GUID in its 32-digit "N" form (letters and digits only: Insights cuts
    /// account referral codes, which allow nothing else, from its first 12 characters).</summary>
    public static string GetNewId() => Guid.NewGuid().ToString("N");
}
