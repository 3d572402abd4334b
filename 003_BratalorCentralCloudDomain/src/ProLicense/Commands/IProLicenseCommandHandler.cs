/*
 * Declares the single license command, a release, which returns the resulting ProLicenseModel once
 * the wrapped request is handled.
 */
using Bratalor.Central.Cloud.Domain.ProLicense.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProLicense.Models;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Commands
{
    public interface IProLicenseCommandHandler
    {
        Task<ProLicenseModel> HandleAsync(ProLicenseCommand<ProLicenseReleaseRequest> command, CancellationToken cancellationToken = default);
    }
}
