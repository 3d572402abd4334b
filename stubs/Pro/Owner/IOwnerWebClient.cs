// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): owner calls: the clinics a user works at, from the ProStore.
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Queries;

namespace Bratalor.Pro.WebClient.Domain.Owner;

/// <summary>
/// Lists, under store.Lock, copies of the employee records whose ZapId equals the query's UserId.
/// </summary>
public interface IOwnerWebClient
{
    Task<IEnumerable<ClinicEmployeeResponse>> HandleAsync(ClinicEmployeeByZapIdQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryOwnerWebClient : IOwnerWebClient
{
    private readonly ProStore store;

    public InMemoryOwnerWebClient(ProStore store)
    {
        this.store = store;
    }

    public Task<IEnumerable<ClinicEmployeeResponse>> HandleAsync(ClinicEmployeeByZapIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            IEnumerable<ClinicEmployeeResponse> employees = store.ClinicEmployees.Where(e => e.ZapId == query.UserId).Select(e => StoreHelpers.Copy<ClinicEmployeeResponse>(e)).ToList();
            return Task.FromResult(employees);
        }
    }
}
