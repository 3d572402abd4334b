/*
 * Reads three virtual item ids from the Insights:CompassProgramRun configuration section once, at
 * construction, and exposes them as read-only properties.
 */
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;

namespace Backend.Insights.CompassProgramRun;

public class CompassProgramRunConfig : ICompassProgramRunConfig
{
    public CompassProgramRunConfig(IConfiguration configuration)
    {
        var section = configuration.GetSection("Insights:CompassProgramRun");
        // The configuration indexer returns null for an absent key, so a missing setting shows up
        // later as a null property rather than failing here.
        EnergeticVirtualItemId = section["EnergeticVirtualItemId"];
        EmotionalVirtualItemId = section["EmotionalVirtualItemId"];
        FunctionalVirtualItemId = section["FunctionalVirtualItemId"];
    }

    public string EnergeticVirtualItemId { get; }

    public string EmotionalVirtualItemId { get; }

    public string FunctionalVirtualItemId { get; }
}
