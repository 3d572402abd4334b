// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): clinics kept in the ProStore.
using Bratalor.Pro.WebClient.Domain.Clinic.Commands;
using Bratalor.Pro.WebClient.Domain.Clinic.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.Clinic.Models;
using Bratalor.Pro.WebClient.Domain.Clinic.Queries;
using Bratalor.Pro.WebClient.Domain.Common;
using Bratalor.Pro.WebClient.Domain.Owner;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Pro.WebClient.Domain.Clinic;

public class InMemoryClinicWebClient : IClinicWebClient
{
    private readonly ProStore store;

    public InMemoryClinicWebClient(ProStore store)
    {
        this.store = store;
    }

    public Task<ClinicResponse> HandleAsync(ClinicGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(StoreHelpers.Copy<ClinicResponse>(store.GetClinic(query.Id)));
    }

    public Task<string> HandleAsync(ClinicCommand<CreateClinicRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request;
        if (string.IsNullOrWhiteSpace(request?.Name))
            throw new ArgumentException("Name is required", nameof(request.Name));

        lock (store.Lock)
        {
            var clinic = new ProClinic
            {
                Id = store.NewId(),
                Name = request.Name,
                Admin = request.Admin,
                Owner = request.Owner,
                EntityActivity = StoreHelpers.Touch(null),
            };
            store.Clinics.Add(clinic);
            return Task.FromResult(clinic.Id);
        }
    }

    public Task HandleAsync(ClinicCommand<ChangeClinicNameRequest> command, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(command.Request?.Name))
            throw new ArgumentException("Name is required", "Name");
        return Change(command.Identifier, c => c.Name = command.Request.Name);
    }

    public Task HandleAsync(ClinicCommand<ChangeClinicPrimaryLibraryRequest> command, CancellationToken cancellationToken = default)
    {
        return Change(command.Identifier, c =>
        {
            // A change made against an older revision of the clinic is refused.
            if (command.Request.LastModifiedDate != null && command.Request.LastModifiedDate != c.EntityActivity?.LastModifiedDate)
                throw new OptimisticConcurrencyException($"Clinic {c.Id} changed since {command.Request.LastModifiedDate}");
            c.PrimaryLibrary = StoreHelpers.Copy<BlobMetadataDto>(command.Request.PrimaryLibrary);
        });
    }

    public Task HandleAsync(ClinicCommand<ChangeClinicOwnerContactInfoRequest> command, CancellationToken cancellationToken = default)
    {
        return Change(command.Identifier, c => c.OwnerContactInfo = StoreHelpers.Copy<OwnerContactInfoDto>(command.Request.OwnerContactInfo));
    }

    private Task Change(ClinicIdentifier identifier, Action<ProClinic> change)
    {
        lock (store.Lock)
        {
            var clinic = store.GetClinic(identifier?.Id);
            change(clinic);
            clinic.EntityActivity = StoreHelpers.Touch(clinic.EntityActivity);
        }

        return Task.CompletedTask;
    }
}
