/*
 * Configuration giving three virtual item ids as strings: energetic, emotional and functional.
 */
#nullable enable
namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure
{
    public interface ICompassProgramRunConfig
    {
        string EnergeticVirtualItemId { get; }
        string EmotionalVirtualItemId { get; }
        string FunctionalVirtualItemId { get; }
    }
}
