/*
 * Request with no fields; its type alone selects the release overload in the command handler.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Commands.Requests
{
    public class CompassLicenseReleaseRequest
        : ICompassLicenseRequest,
        IAggregateRequest
    {
    }
}
