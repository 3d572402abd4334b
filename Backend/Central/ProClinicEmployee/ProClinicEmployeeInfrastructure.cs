using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Infrastructure;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using ZettaVision.CloudCore.Domain;

namespace Backend.Central.ProClinicEmployee;

/// <summary>
/// Employees of a clinic: by id within the clinic, or all of the clinic. They live in the Pro service (its stand-in),
/// where the command handler writes them, and are read from there through the query handler's mapping.
/// </summary>
public class ProClinicEmployeeReader : IProClinicEmployeeReader
{
    private readonly IProClinicEmployeeQueryHandler queryHandler;

    public ProClinicEmployeeReader(IProClinicEmployeeQueryHandler queryHandler)
    {
        this.queryHandler = queryHandler;
    }

    public Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default) =>
        queryHandler.HandleAsync(query, cancellationToken);

    public Task<PagedResult<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllQuery query, CancellationToken cancellationToken = default) =>
        queryHandler.HandleAsync(query, cancellationToken);
}
