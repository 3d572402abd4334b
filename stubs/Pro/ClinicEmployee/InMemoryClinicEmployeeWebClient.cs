// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): clinic employees kept in the ProStore; a user is employed at most once per clinic.
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Commands;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Pro.WebClient.Domain.ClinicEmployee;

/// <summary>
/// All calls hold store.Lock. Reads hand out JSON copies, while the rights and remove commands
/// change the stored record itself. Find needs both the clinic id and the employee id to match, or
/// it throws ObjectNotFoundException. Get-all and create look up the clinic first, so an unknown
/// clinic throws. Create rejects an empty ZapId before taking the lock and gives the new employee a
/// Guid id.
/// </summary>
public class InMemoryClinicEmployeeWebClient : IClinicEmployeeWebClient
{
    private readonly ProStore store;

    public InMemoryClinicEmployeeWebClient(ProStore store)
    {
        this.store = store;
    }

    public Task<ClinicEmployeeResponse> HandleAsync(ClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(StoreHelpers.Copy<ClinicEmployeeResponse>(Find(query.ClinicId, query.Id)));
    }

    public Task<PagedResult<ClinicEmployeeResponse>> HandleAsync(ClinicEmployeeGetAllQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            store.GetClinic(query.ClinicId);
            var employees = store.ClinicEmployees.Where(e => e.ClinicId == query.ClinicId).Select(e => StoreHelpers.Copy<ClinicEmployeeResponse>(e)).ToList();
            return Task.FromResult(StoreHelpers.Page(employees, query.PageParameters));
        }
    }

    public Task<string> HandleAsync(ClinicEmployeeCommand<CreateClinicEmployeeRequest> command, CancellationToken cancellationToken = default)
    {
        var clinicId = command.Identifier?.ClinicId;
        var request = command.Request;
        if (string.IsNullOrEmpty(request?.ZapId))
            throw new ArgumentException("ZapId is required", nameof(request.ZapId));

        lock (store.Lock)
        {
            store.GetClinic(clinicId);
            if (store.ClinicEmployees.Any(e => e.ClinicId == clinicId && e.ZapId == request.ZapId))
                throw new ObjectAlreadyExistsException($"User {request.ZapId} is already an employee of clinic {clinicId}");

            var employee = new ClinicEmployeeResponse
            {
                Id = store.NewId(),
                ClinicId = clinicId,
                ZapId = request.ZapId,
                Rights = request.Rights?.ToList() ?? new List<ClinicEmployeeRights>(),
                ManageClinicLibraryIds = new List<string>(),
                EntityActivity = StoreHelpers.Touch(null),
            };
            store.ClinicEmployees.Add(employee);
            return Task.FromResult(employee.Id);
        }
    }

    public Task HandleAsync(ClinicEmployeeCommand<ChangeClinicEmployeeRightsRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var employee = Find(command.Identifier?.ClinicId, command.Identifier?.Id);
            employee.Rights = command.Request?.Rights?.ToList() ?? new List<ClinicEmployeeRights>();
            employee.EntityActivity = StoreHelpers.Touch(employee.EntityActivity);
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(ClinicEmployeeCommand<ClinicEmployeeRemoveRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            store.ClinicEmployees.Remove(Find(command.Identifier?.ClinicId, command.Identifier?.Id));
        return Task.CompletedTask;
    }

    private ClinicEmployeeResponse Find(string clinicId, string id) =>
        store.ClinicEmployees.FirstOrDefault(e => e.ClinicId == clinicId && e.Id == id)
        ?? throw new ObjectNotFoundException($"Clinic employee {clinicId}.{id} not found");
}
