// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): licences kept in the CompassStore; a licence is active until its expiration date (none: no end).
using Bratalor.Compass.WebClient.Domain.License.Commands.Requests;
using Bratalor.Compass.WebClient.Domain.License.Models;
using Bratalor.Compass.WebClient.Domain.License.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Compass.WebClient.Domain.License;

public class InMemoryLicenseWebClient : ILicenseWebClient
{
    private readonly CompassStore store;

    public InMemoryLicenseWebClient(CompassStore store)
    {
        this.store = store;
    }

    public Task<LicenseResponse> HandleAsync(LicenseGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var license = StoreHelpers.Copy<LicenseResponse>(Find(query.AccountId, query.Id));
            license.ExpirationDateInfo ??= new LicenseExpirationDateInfoDto();
            license.ExpirationDateInfo.IsActive = license.ExpirationDateInfo.ExpirationDate == null || license.ExpirationDateInfo.ExpirationDate > DateTimeOffset.UtcNow;
            return Task.FromResult(license);
        }
    }

    public Task<string> HandleAsync(LicenseCommand<CreateLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        var accountId = command.Identifier?.AccountId;
        lock (store.Lock)
        {
            store.GetAccount(accountId);
            var product = store.Products.FirstOrDefault(p => p.Id == command.Request?.ProductId)
                ?? throw new ObjectNotFoundException($"Product {command.Request?.ProductId} not found");

            var license = new LicenseResponse
            {
                AccountId = accountId,
                Id = store.NewId(),
                Product = new LicenseProductDto { Id = product.Id, Name = product.Name },
                ExpirationDateInfo = Expiration(command.Request.ExpirationDate),
                IsClaimed = false,
                EntityActivity = StoreHelpers.Touch(null),
            };
            store.Licenses.Add(license);
            return Task.FromResult(license.Id);
        }
    }

    public Task HandleAsync(LicenseCommand<ChangeLicenseExpirationRequest> command, CancellationToken cancellationToken = default)
    {
        return Change(command.Identifier, l => l.ExpirationDateInfo = Expiration(command.Request?.ExpirationDate));
    }

    public Task HandleAsync(LicenseCommand<ReleaseLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        return Change(command.Identifier, l =>
        {
            l.DeviceInfo = null;
            l.IsClaimed = false;
            l.ClaimedDate = null;
            l.ClaimLastValidated = null;
        });
    }

    private Task Change(LicenseIdentifier identifier, Action<LicenseResponse> change)
    {
        lock (store.Lock)
        {
            var license = Find(identifier?.AccountId, identifier?.Id);
            change(license);
            license.EntityActivity = StoreHelpers.Touch(license.EntityActivity);
        }

        return Task.CompletedTask;
    }

    private static LicenseExpirationDateInfoDto Expiration(DateTime? date)
    {
        DateTimeOffset? expiration = date == null ? null : new DateTimeOffset(DateTime.SpecifyKind(date.Value, date.Value.Kind == DateTimeKind.Unspecified ? DateTimeKind.Utc : date.Value.Kind));
        return new LicenseExpirationDateInfoDto { ExpirationDate = expiration, KillDate = expiration };
    }

    private LicenseResponse Find(string accountId, string id) =>
        store.Licenses.FirstOrDefault(l => l.AccountId == accountId && l.Id == id)
        ?? throw new ObjectNotFoundException($"Licence {accountId}.{id} not found");
}
