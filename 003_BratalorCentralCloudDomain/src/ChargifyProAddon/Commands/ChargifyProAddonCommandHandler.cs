/*
 * Handles the add and change commands for Pro addon aggregates. Each path checks the request,
 * makes sure the name and handle are not used by another addon, then builds or updates the
 * aggregate and stores it through the repository. Add also confirms that the id belongs to an
 * existing Pro product addon, read through the query handler. Change needs an ETag, loads the
 * stored aggregate with its metadata and saves with that metadata. The in-use checks list all
 * addons unpaged on each call and compare normalized names and handles, aliases included.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries;
using Bratalor.Chargify.Domain.Metafield;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;

/// <inheritdoc />
public class ChargifyProAddonCommandHandler : IChargifyProAddonCommandHandler
{
    private readonly IChargifyProAddonRepository chargifyProAddonRepository;
    private readonly IChargifyProAddonQueryHandler chargifyProAddonQueryHandler;
    private readonly IMetafieldWebClient metafieldWebClient;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChargifyProAddonCommandHandler" /> class.
    /// </summary>
    /// <param name="chargifyProAddonRepository">Repository for accessing aggregate data.</param>
    /// <param name="chargifyProAddonQueryHandler">Query handler.</param>
    /// <param name="metafieldWebClient">Web client for accessing metafields.</param>
    public ChargifyProAddonCommandHandler(
        IChargifyProAddonRepository chargifyProAddonRepository,
        IChargifyProAddonQueryHandler chargifyProAddonQueryHandler,
        IMetafieldWebClient metafieldWebClient)
    {
        this.chargifyProAddonRepository = chargifyProAddonRepository;
        this.chargifyProAddonQueryHandler = chargifyProAddonQueryHandler;
        this.metafieldWebClient = metafieldWebClient;
    }

    /// <inheritdoc />
    public async Task<ChargifyProAddonModel> HandleAsync(
        ChargifyProAddonCommand<Requests.ChargifyProAddonAddRequest> command,
        CancellationToken cancellationToken = default)
    {
        // Both handlers reject a missing request before reading any of its fields.
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

        // The id is checked against the Pro addons first. Passing null as the id below means no
        // stored addon is left out of the in-use checks.
        await ValidateAddonIdAsync(command.Identifier.Id).ConfigureAwait(false);
        await ValidateNameIsNotInUseAsync(command.Request.Name, null, cancellationToken).ConfigureAwait(false);
        await ValidateHandleIsNotInUseAsync(command.Request.Handle, null, cancellationToken).ConfigureAwait(false);

        // Length, comma and alias rules are enforced by the aggregate's setters while it is built.
        ChargifyProAddonAggregate chargifyProAddonAggregate = new(command.Identifier, command.Request);

        return await chargifyProAddonRepository.InsertAsync(chargifyProAddonAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async Task<ChargifyProAddonModel> HandleAsync(
        ChargifyProAddonCommand<Requests.ChargifyProAddonChangeRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // An ETag is required for a change but not for an add; it travels with the identifier into
        // LoadAsync.
        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
        RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

        // The returned metadata is kept and handed back to UpdateAsync with the changed aggregate.
        AggregateWithMetadata<ChargifyProAddonAggregate> chargifyProAddonAggregateWithMetadata = await chargifyProAddonRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // Passing the addon's own id leaves it out of the lists, so keeping its current name or
        // handle, or taking one of its own aliases, is not treated as a conflict.
        await ValidateNameIsNotInUseAsync(command.Request.Name, command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        await ValidateHandleIsNotInUseAsync(command.Request.Handle, command.Identifier.Id, cancellationToken).ConfigureAwait(false);

        chargifyProAddonAggregateWithMetadata.Aggregate.Apply(command.Request);

        return await chargifyProAddonRepository.UpdateAsync(chargifyProAddonAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    private IEnumerable<string> JoinItemWithAliases(string item, IEnumerable<string> aliases)
    {
        // The HashSet drops exact duplicates and null or empty entries are skipped; for example
        // item "X" with aliases ["X", "Y", ""] gives {"X", "Y"}.
        HashSet<string> allItems = new();

        if (!string.IsNullOrEmpty(item))
        {
            allItems.Add(item);
        }

        if (aliases != null && aliases.Any())
        {
            allItems.UnionWith(aliases.Where(a => !string.IsNullOrEmpty(a)));
        }

        return allItems;
    }

    private async Task ValidateAddonIdAsync(string id)
    {
        RequiredStringValidator.Validate(id, nameof(id));

        // Ids come from the full Pro product addon list; if that list is null or empty the set
        // stays empty and every id is reported as not found.
        IEnumerable<Bratalor.Pro.WebClient.Domain.ProductAddon.Models.ProductAddonResponse> proAddons = await chargifyProAddonQueryHandler
            .HandleAsync(new ChargifyProAddonGetAllProProductAddons())
            .ConfigureAwait(false);

        HashSet<string> allIds = new();

        if (proAddons != null && proAddons.Any())
        {
            allIds.UnionWith(proAddons.Select(p => p.Id));
        }

        if (!allIds.Contains(id))
        {
            throw new ObjectNotFoundException($"Pro addon {id} does not exist.");
        }
    }

    private async Task ValidateNameIsNotInUseAsync(string? name, string? id, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // Paged = false makes the check cover every stored addon rather than one page.
        IEnumerable<ChargifyProAddonModel>? chargifyProAddons = (await chargifyProAddonQueryHandler.HandleAsync(new ChargifyProAddonGetAllQuery() { Paged = false }, cancellationToken).ConfigureAwait(false)).Items;

        if (chargifyProAddons == null || !chargifyProAddons.Any())
        {
            return;
        }

        // On change the edited addon is removed; if it was the only addon, nothing remains to
        // clash with.
        if (!string.IsNullOrEmpty(id))
        {
            chargifyProAddons = chargifyProAddons.Where(p => p.Id != id);

            if (!chargifyProAddons.Any())
            {
                return;
            }
        }

        HashSet<string> allNames = new();

        // Each addon adds its name and every alias to one pool, so a new name clashes with either
        // kind on another addon.
        foreach (ChargifyProAddonModel chargifyProAddon in chargifyProAddons)
        {
            IEnumerable<string>? namesToValidate = JoinItemWithAliases(chargifyProAddon.Name, chargifyProAddon.Aliases);

            if (namesToValidate != null && namesToValidate.Any())
            {
                allNames.UnionWith(namesToValidate.Select(n => StringNormalizer.Normalize(n, Common.Models.StringNormalizerLevelEnum.Full)));
            }
        }

        if (!allNames.Any())
        {
            return;
        }

        // The incoming name and the stored names and aliases are normalized the same way before
        // they are compared.
        if (allNames.Contains(StringNormalizer.Normalize(name, Common.Models.StringNormalizerLevelEnum.Full)))
        {
            // The message is thrown along with an error code and the requested name added through
            // AddToData.
            Exception ex =
                new ObjectAlreadyExistsException($"Name '{name}' already exist")
                .AddToData("Error", "NameAlreadyExists")
                .AddToData("NameAlreadyInUse", name);

            throw ex;
        }
    }

    private async Task ValidateHandleIsNotInUseAsync(string? handle, string? id, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(handle))
        {
            return;
        }

        // This is the same full listing as the name check, so a request with both a name and a
        // handle reads it twice.
        IEnumerable<ChargifyProAddonModel>? chargifyProAddons = (await chargifyProAddonQueryHandler.HandleAsync(new ChargifyProAddonGetAllQuery() { Paged = false }, cancellationToken).ConfigureAwait(false)).Items;

        if (chargifyProAddons == null || !chargifyProAddons.Any())
        {
            return;
        }

        if (!string.IsNullOrEmpty(id))
        {
            chargifyProAddons = chargifyProAddons.Where(p => p.Id != id);

            if (!chargifyProAddons.Any())
            {
                return;
            }
        }

        HashSet<string> allHandles = new();

        foreach (ChargifyProAddonModel chargifyProAddon in chargifyProAddons)
        {
            // Handles and handle aliases of every other addon are pooled the same way names are.
            IEnumerable<string>? handlesToValidate = JoinItemWithAliases(chargifyProAddon.Handle, chargifyProAddon.HandleAliases);

            if (handlesToValidate != null && handlesToValidate.Any())
            {
                allHandles.UnionWith(handlesToValidate.Select(h => StringNormalizer.Normalize(h, Common.Models.StringNormalizerLevelEnum.Full)));
            }
        }

        if (!allHandles.Any())
        {
            return;
        }

        // As with names, the incoming and stored handles are normalized the same way before the lookup.
        if (allHandles.Contains(StringNormalizer.Normalize(handle, Common.Models.StringNormalizerLevelEnum.Full)))
        {
            // Carries a distinct error code from the name case so a caller can tell which field
            // conflicted.
            Exception ex =
                new ObjectAlreadyExistsException($"Handle '{handle}' already exist")
                .AddToData("Error", "HandleAlreadyExists")
                .AddToData("HandleAlreadyInUse", handle);

            throw ex;
        }
    }
}
