using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a compass license command can carry.
    /// </summary>
    public interface ICompassLicenseRequest : IAggregateRequest
    {
    }
}
