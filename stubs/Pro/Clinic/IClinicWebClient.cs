// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): clinic calls.
using Bratalor.Pro.WebClient.Domain.Clinic.Commands;
using Bratalor.Pro.WebClient.Domain.Clinic.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.Clinic.Models;
using Bratalor.Pro.WebClient.Domain.Clinic.Queries;

namespace Bratalor.Pro.WebClient.Domain.Clinic;

public interface IClinicWebClient
{
    Task<ClinicResponse> HandleAsync(ClinicGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<string> HandleAsync(ClinicCommand<CreateClinicRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(ClinicCommand<ChangeClinicNameRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(ClinicCommand<ChangeClinicPrimaryLibraryRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(ClinicCommand<ChangeClinicOwnerContactInfoRequest> command, CancellationToken cancellationToken = default);
}
