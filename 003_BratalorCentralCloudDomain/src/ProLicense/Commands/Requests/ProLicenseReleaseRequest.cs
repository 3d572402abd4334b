/*
 * Empty request that selects the release path of ProLicenseCommandHandler.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Commands.Requests;

#nullable disable
public class ProLicenseReleaseRequest : IProLicenseRequest, IAggregateRequest
{
}
