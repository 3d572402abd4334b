using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Infrastructure;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ProClinicEmployee;

/// <summary>Employees of a clinic: by id within the clinic, or all of the clinic.</summary>
public class ProClinicEmployeeReader : IProClinicEmployeeReader
{
    private readonly CentralStore store;

    public ProClinicEmployeeReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        var model = QueryFilter.GetById<ProClinicEmployeeModel>(store, query);
        return Task.FromResult(model.ClinicId == query.ClinicId ? model : throw new ObjectNotFoundException($"ProClinicEmployees/{query.Id} of clinic {query.ClinicId} was not found."));
    }

    public Task<PagedResult<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<ProClinicEmployeeModel>(store, query));
}
