// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.ReasonCode;

/// <summary>A churn reason code of the site, as the site's setup lists them.</summary>
public class ReasonCodeModel
{
    public long Id { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public int Position { get; set; }
}

public class ReasonCodeGetAllQuery
{
}

public interface IReasonCodeWebClient
{
    Task<IEnumerable<ReasonCodeModel>> HandleAsync(ReasonCodeGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryReasonCodeWebClient : IReasonCodeWebClient
{
    private readonly ChargifyStore store;

    public InMemoryReasonCodeWebClient(ChargifyStore store) => this.store = store;

    public Task<IEnumerable<ReasonCodeModel>> HandleAsync(ReasonCodeGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<ReasonCodeModel>>(store.Read(() => store.ReasonCodes.OrderBy(r => r.Position).ToList()));
}
