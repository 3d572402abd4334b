/*
 * Query contract that fetches one CompassLicenseModel by id, the same model type the release
 * command returns.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Queries;

public interface ICompassLicenseQueryHandler
{
    Task<CompassLicenseModel> HandleAsync(CompassLicenseGetByIdQuery query, CancellationToken cancellationToken = default);
}
