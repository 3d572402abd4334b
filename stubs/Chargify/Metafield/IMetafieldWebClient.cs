// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Metafield.Commands;
using Bratalor.Chargify.Domain.Metafield.Commands.Requests;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Chargify.Domain.Metafield.Queries;

namespace Bratalor.Chargify.Domain.Metafield;

public interface IMetafieldWebClient
{
    Task<MetafieldModel> HandleAsync(MetafieldCommand<MetafieldChangeRequest> command, CancellationToken cancellationToken = default);
    Task<MetafieldModel> HandleAsync(MetafieldGetByNameQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryMetafieldWebClient : IMetafieldWebClient
{
    private readonly ChargifyStore store;

    public InMemoryMetafieldWebClient(ChargifyStore store) => this.store = store;

    // Changes the field named CurrentName (or Name) on the resource type; a field not there yet is created.
    public Task<MetafieldModel> HandleAsync(MetafieldCommand<MetafieldChangeRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var r = command.Request;
            var name = r.CurrentName ?? r.Name;
            var field = store.Metafields.FirstOrDefault(f => f.ResourceType == command.Identifier.ResourceType && f.Name == name);
            if (field == null)
            {
                store.Metafields.Add(field = new MetafieldModel { ResourceType = command.Identifier.ResourceType });
            }
            (field.Name, field.InputType, field.Scope, field.Enum) = (r.Name ?? name, r.InputType ?? field.InputType, r.Scope ?? field.Scope, r.Enum ?? field.Enum);
            return field;
        }));

    public Task<MetafieldModel> HandleAsync(MetafieldGetByNameQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Metafields, f => f.ResourceType == query.ResourceType && f.Name == query.Name, "Metafield " + query.Name)));
}
