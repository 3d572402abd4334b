/*
 * Command that pairs a compass license identifier with a request of type T, limited to
 * ICompassLicenseRequest, and hands both plus the optional user id to the base aggregate command.
 */
using Bratalor.Central.Cloud.Domain.CompassLicense.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Commands
{
    public class CompassLicenseCommand<T> : AggregateCommand<CompassLicenseIdentifier, T> where T : ICompassLicenseRequest
    {
        public CompassLicenseCommand(
            CompassLicenseIdentifier identifier,
            T request,
            string userId = default
            ) : base(identifier, request, userId)
        { }
    }
}
