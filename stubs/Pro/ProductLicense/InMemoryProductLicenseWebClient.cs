// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): licences kept in the ProStore; a licence is active until its expiration date (none: no end).
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Models;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Pro.WebClient.Domain.ProductLicense;

/// <summary>
/// Every call holds store.Lock. Reads return a copy whose IsActive is worked out at that moment:
/// true when there is no expiration date or it is after now. Create checks the clinic and the
/// product, and copies the product's id and name. Expiration reads an unspecified DateTime kind as
/// UTC and sets KillDate equal to it. Change and release edit the stored licence and restamp it.
/// </summary>
public class InMemoryProductLicenseWebClient : IProductLicenseWebClient
{
    private readonly ProStore store;

    public InMemoryProductLicenseWebClient(ProStore store)
    {
        this.store = store;
    }

    public Task<ProductLicenseResponse> HandleAsync(ProductLicenseGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var license = StoreHelpers.Copy<ProductLicenseResponse>(Find(query.ClinicId, query.Id));
            license.ExpirationDateInfo ??= new ProductLicenseExpirationDateInfoDto();
            license.ExpirationDateInfo.IsActive = license.ExpirationDateInfo.ExpirationDate == null || license.ExpirationDateInfo.ExpirationDate > DateTimeOffset.UtcNow;
            return Task.FromResult(license);
        }
    }

    public Task<string> HandleAsync(ProductLicenseCommand<CreateProductLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        var clinicId = command.Identifier?.ClinicId;
        lock (store.Lock)
        {
            store.GetClinic(clinicId);
            var product = store.Products.FirstOrDefault(p => p.Id == command.Request?.ProductId)
                ?? throw new ObjectNotFoundException($"Product {command.Request?.ProductId} not found");

            var license = new ProductLicenseResponse
            {
                ClinicId = clinicId,
                Id = store.NewId(),
                Product = new ProductLicenseProductDto { Id = product.Id, Name = product.Name },
                ExpirationDateInfo = Expiration(command.Request.ExpirationDate),
                IsClaimed = false,
                EntityActivity = StoreHelpers.Touch(null),
            };
            store.ProductLicenses.Add(license);
            return Task.FromResult(license.Id);
        }
    }

    public Task HandleAsync(ProductLicenseCommand<ChangeProductLicenseExpirationRequest> command, CancellationToken cancellationToken = default)
    {
        return Change(command.Identifier, l => l.ExpirationDateInfo = Expiration(command.Request?.ExpirationDate));
    }

    public Task HandleAsync(ProductLicenseCommand<ReleaseProductLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        return Change(command.Identifier, l =>
        {
            l.DeviceInfo = null;
            l.IsClaimed = false;
            l.ClaimedDate = null;
            l.ClaimLastValidated = null;
        });
    }

    private Task Change(ProductLicenseIdentifier identifier, Action<ProductLicenseResponse> change)
    {
        lock (store.Lock)
        {
            var license = Find(identifier?.ClinicId, identifier?.Id);
            change(license);
            license.EntityActivity = StoreHelpers.Touch(license.EntityActivity);
        }

        return Task.CompletedTask;
    }

    private static ProductLicenseExpirationDateInfoDto Expiration(DateTime? date)
    {
        DateTimeOffset? expiration = date == null ? null : new DateTimeOffset(DateTime.SpecifyKind(date.Value, date.Value.Kind == DateTimeKind.Unspecified ? DateTimeKind.Utc : date.Value.Kind));
        return new ProductLicenseExpirationDateInfoDto { ExpirationDate = expiration, KillDate = expiration };
    }

    private ProductLicenseResponse Find(string clinicId, string id) =>
        store.ProductLicenses.FirstOrDefault(l => l.ClinicId == clinicId && l.Id == id)
        ?? throw new ObjectNotFoundException($"Product licence {clinicId}.{id} not found");
}
