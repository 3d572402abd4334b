// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Metadata.Commands;
using Bratalor.Chargify.Domain.Metadata.Commands.Requests;
using Bratalor.Chargify.Domain.Metadata.Models;
using Bratalor.Chargify.Domain.Metadata.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.Metadata;

public interface IMetadataWebClient
{
    Task<PagedResult<MetadataModel>> HandleAsync(MetadataGetAllQuery query, CancellationToken cancellationToken = default);
    Task HandleAsync(MetadataCommand<MetadataChangeRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(MetadataCommand<MetadataBulkChangeRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(MetadataCommand<MetadataBulkRemoveRequest> command, CancellationToken cancellationToken = default);
}

public class InMemoryMetadataWebClient : IMetadataWebClient
{
    private readonly ChargifyStore store;

    public InMemoryMetadataWebClient(ChargifyStore store) => this.store = store;

    public Task<PagedResult<MetadataModel>> HandleAsync(MetadataGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.Metadata.Where(m => m.ResourceType == query.ResourceType
            && (query.ResourceIds == null || query.ResourceIds.Contains(m.ResourceId))), query.PageParameters)));

    public Task HandleAsync(MetadataCommand<MetadataChangeRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, new[] { command.Request });

    public Task HandleAsync(MetadataCommand<MetadataBulkChangeRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, command.Request.ChangeRequests);

    public Task HandleAsync(MetadataCommand<MetadataBulkRemoveRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Metadata.RemoveAll(m => Matches(m, command.Identifier) && command.Request.Names.Contains(m.Name))));

    private Task Change(MetadataIdentifier identifier, IEnumerable<MetadataChangeRequest> changes) =>
        Task.FromResult(store.Read(() =>
        {
            foreach (var change in changes)
            {
                var item = store.Metadata.FirstOrDefault(m => Matches(m, identifier) && m.Name == change.Name);
                if (item == null)
                {
                    store.Metadata.Add(item = new MetadataModel { ResourceType = identifier.ResourceType, ResourceId = identifier.ResourceId, Name = change.Name });
                }
                item.Value = change.Value;
            }
            return true;
        }));

    private static bool Matches(MetadataModel m, MetadataIdentifier identifier) => m.ResourceType == identifier.ResourceType && m.ResourceId == identifier.ResourceId;
}
