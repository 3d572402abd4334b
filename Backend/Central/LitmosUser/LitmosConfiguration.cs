/*
 * Exposes two Litmos team ids, read from configuration once, when the object is constructed.
 */
using Bratalor.Central.Cloud.Domain.LitmosUser;

namespace Backend.Central.LitmosUser;

/// <summary>The Litmos teams of the settings Central:Litmos:CompassTeamId and Central:Litmos:ProTeamId.</summary>
public class LitmosConfiguration : ILitmosConfiguration
{
    public LitmosConfiguration(IConfiguration configuration)
    {
        // The indexer returns null for an unset key, so either id may be null, and later changes
        // to configuration are not picked up.
        CompassTeamId = configuration["Central:Litmos:CompassTeamId"];
        ProTeamId = configuration["Central:Litmos:ProTeamId"];
    }

    public string CompassTeamId { get; }

    public string ProTeamId { get; }
}
