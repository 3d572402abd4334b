/*
 * Exposes two read-only team id strings from configuration.
 */
namespace Bratalor.Central.Cloud.Domain.LitmosUser;

public interface ILitmosConfiguration
{
    string CompassTeamId { get; }
    string ProTeamId { get; }
}
