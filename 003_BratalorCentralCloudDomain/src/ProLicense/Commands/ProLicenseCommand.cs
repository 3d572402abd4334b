/*
 * Generic license command that hands an identifier, a request limited to IProLicenseRequest and an
 * optional user id straight to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ProLicense.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Commands;

public class ProLicenseCommand<T> : AggregateCommand<ProLicenseIdentifier, T>
    where T : IProLicenseRequest
{
    public ProLicenseCommand(ProLicenseIdentifier identifier, T request, string userId = null) : base(identifier,
        request, userId)
    {
    }
}
