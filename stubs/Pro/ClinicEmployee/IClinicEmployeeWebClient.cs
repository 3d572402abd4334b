// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): clinic employee calls.
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Commands;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Pro.WebClient.Domain.ClinicEmployee;

public interface IClinicEmployeeWebClient
{
    Task<ClinicEmployeeResponse> HandleAsync(ClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<ClinicEmployeeResponse>> HandleAsync(ClinicEmployeeGetAllQuery query, CancellationToken cancellationToken = default);

    Task<string> HandleAsync(ClinicEmployeeCommand<CreateClinicEmployeeRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(ClinicEmployeeCommand<ChangeClinicEmployeeRightsRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(ClinicEmployeeCommand<ClinicEmployeeRemoveRequest> command, CancellationToken cancellationToken = default);
}
