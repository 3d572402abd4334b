// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Site.Models;
using Bratalor.Chargify.Domain.Site.Queries;

namespace Bratalor.Chargify.Domain.Site;

public interface ISiteWebClient
{
    Task<SiteModel> HandleAsync(SiteGetQuery query, CancellationToken cancellationToken = default);
}

public class InMemorySiteWebClient : ISiteWebClient
{
    private readonly ChargifyStore store;

    public InMemorySiteWebClient(ChargifyStore store) => this.store = store;

    public Task<SiteModel> HandleAsync(SiteGetQuery query, CancellationToken cancellationToken = default) => Task.FromResult(store.Site);
}
