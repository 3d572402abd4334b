// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): licence calls.
using Bratalor.Compass.WebClient.Domain.License.Commands.Requests;
using Bratalor.Compass.WebClient.Domain.License.Models;
using Bratalor.Compass.WebClient.Domain.License.Queries;

namespace Bratalor.Compass.WebClient.Domain.License;

public interface ILicenseWebClient
{
    Task<LicenseResponse> HandleAsync(LicenseGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<string> HandleAsync(LicenseCommand<CreateLicenseRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(LicenseCommand<ChangeLicenseExpirationRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(LicenseCommand<ReleaseLicenseRequest> command, CancellationToken cancellationToken = default);
}
