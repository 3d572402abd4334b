// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): product licence calls.
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Models;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Queries;

namespace Bratalor.Pro.WebClient.Domain.ProductLicense;

/// <summary>
/// Four calls: read one licence, create one, change its expiration, or release its claim.
/// </summary>
public interface IProductLicenseWebClient
{
    Task<ProductLicenseResponse> HandleAsync(ProductLicenseGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<string> HandleAsync(ProductLicenseCommand<CreateProductLicenseRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(ProductLicenseCommand<ChangeProductLicenseExpirationRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(ProductLicenseCommand<ReleaseProductLicenseRequest> command, CancellationToken cancellationToken = default);
}
