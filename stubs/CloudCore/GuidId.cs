// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

public static class GuidId
{
    /// <summary>A new random id: a GUID in its 32-character "N" form (lower-case hex digits only; callers cut referral codes from it).</summary>
    public static string GetNewId() => Guid.NewGuid().ToString("N");
}
