/*
 * Command contract with one operation, which releases a license through a generic command wrapper
 * and returns a CompassLicenseModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CompassLicense.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Commands;

public interface ICompassLicenseCommandHandler
{
    Task<CompassLicenseModel> HandleAsync(CompassLicenseCommand<CompassLicenseReleaseRequest> command, CancellationToken cancellationToken = default);
}
