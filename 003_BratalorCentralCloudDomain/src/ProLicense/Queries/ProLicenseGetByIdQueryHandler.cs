/*
 * Reads one license through the product license web client and maps it into the central model.
 * ProLicenseGetByIdQuery carries the clinic and license ids. ProLicenseQueryHandler copies them
 * into a ProductLicenseGetByIdQuery, awaits the client and passes the response to
 * ProLicenseMapper. ProLicenseCommandHandler also uses this handler to return a license after
 * releasing it.
 */
using Bratalor.Central.Cloud.Domain.ProLicense.Models;
using Bratalor.Pro.WebClient.Domain.ProductLicense;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Queries;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Queries;

#nullable disable

public class ProLicenseGetByIdQuery
{
    public string ClinicId { get; set; } = null!;
    public string Id { get; set; } = null!;

}

public class ProLicenseQueryHandler : IProLicenseQueryHandler
{
    private readonly IProductLicenseWebClient productLicenseWebClient;

    public ProLicenseQueryHandler(IProductLicenseWebClient productLicenseWebClient)
    {
        this.productLicenseWebClient = productLicenseWebClient;
    }

    public async Task<ProLicenseModel> HandleAsync(ProLicenseGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        var response = await productLicenseWebClient.HandleAsync(new ProductLicenseGetByIdQuery()
        {
            ClinicId = query.ClinicId,
            Id = query.Id
        }, cancellationToken).ConfigureAwait(false);

        // Any response the client returns goes straight to the mapper. A null response makes Map
        // throw.
        return ProLicenseMapper.Map(response);
    }

}
