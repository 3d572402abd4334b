/*
 * Copies items from legacy libraries into virtual items for one migration. MigrateAsync loads the
 * migration, gathers the items of every listed library, optionally narrows them to a root item and
 * its collection descendants, and loads all existing virtual items page by page. Depending on the
 * migration's flags, it then creates virtual items for legacy ids not yet imported, each under a
 * unique name, and afterwards rewrites collection ids by mapping legacy ids to virtual item ids. A
 * legacy-id dictionary and a name set are shared by both steps and updated as items are created,
 * so collections can point at items imported in the same run. Progress goes to the migration log,
 * and each log write throws OperationCanceledException once the migration is Canceling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Migration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Migrators
{
    public class VirtualItemsMigrator
    {
        private readonly ILegacyLibraryReader legacyLibraryReader;
        private readonly IMigrationRepository migrationRepository;
        private readonly IMigrationReader migrationReader;
        private readonly IVirtualItemCommandHandler virtualItemCommandHandler;
        private readonly IVirtualItemReader virtualItemReader;

        public VirtualItemsMigrator(
            IMigrationRepository migrationRepository,
            IMigrationReader migrationReader,
            IVirtualItemCommandHandler virtualItemCommandHandler,
            ILegacyLibraryReader legacyLibraryReader,
            IVirtualItemReader virtualItemReader)
        {
            this.migrationRepository = migrationRepository;
            this.migrationReader = migrationReader;
            this.virtualItemCommandHandler = virtualItemCommandHandler;
            this.legacyLibraryReader = legacyLibraryReader;
            this.virtualItemReader = virtualItemReader;
        }

        public async Task MigrateAsync(
            string migrationId,
            CancellationToken cancellationToken = default(CancellationToken))
        {

            var migration = await this.migrationReader.HandleAsync(new MigrationGetByIdQuery{ Id = migrationId }, cancellationToken).ConfigureAwait(false);

            // With no libraries listed there is nothing to migrate, and the method returns without
            // writing any log entry.
            if(migration.VirtualItemLibraryIds == null || !migration.VirtualItemLibraryIds.Any())
            {
                return;
            }

            var legacyItems = new List<LegacyLibraryItemModel>();
            foreach(var legacyLibraryId in migration.VirtualItemLibraryIds)
            {
                // The migration's collection library ids are passed along with each library id. A
                // library that comes back null, or has null Items, adds nothing.
                var library = await legacyLibraryReader.GetLibraryByIdAsync(legacyLibraryId, migration.CollectionLibraryIds, cancellationToken).ConfigureAwait(false);

                if(library?.Items != null)
                {
                    legacyItems.AddRange(library.Items);
                }
            }

            // With a root item set, only that item and the items reached through collection
            // membership are kept. If the root id is not among the loaded items, the list becomes
            // empty and the count check below returns.
            if(!string.IsNullOrEmpty(migration.RootLibraryItemId))
            {
                legacyItems = this.FilterLegacyItemsByRootItem(migration.RootLibraryItemId, legacyItems);
            }

            // The distinct id set is used only to detect that there is nothing to import.
            var legacyItemIds = new HashSet<String>(legacyItems.Select(i => i.Id));

            if(legacyItemIds.Count == 0)
            {
                return;
            }
            // Import order follows this descending name order. Because OrderByDescending is
            // stable, items with equal names keep their library order, and the first of them is
            // the one that keeps the plain name in GetName.
            legacyItems =
                legacyItems.OrderByDescending(i => i.Name)
                    .ToList();

            var currentVirtualItems = await this.GetAllVirtualItemsAsync(cancellationToken).ConfigureAwait(false);

            // Keyed by legacy id, so lookups below use legacy ids, not virtual item ids.
            // ToDictionary throws ArgumentException if two existing virtual items carry the same
            // LegacyId.
            var currentVitrualItemWithLegacyIdDictionary = 
                currentVirtualItems
                    .Where(i => i.LegacyId != null)
                    .ToDictionary( i => i.LegacyId);

            // Names are stored in lowercase so that GetName checks for clashes without regard to
            // case.
            var currentNamesHashSet = new HashSet<string>(currentVirtualItems.Select(v => v.Name.ToLowerInvariant()));

            if(migration.VirtualItems)
            {
                // Items are imported before collections, so newly created items are already in the
                // dictionary when collection ids are mapped.
                await this.ImportItemsAsync(migrationId, legacyItems, currentVitrualItemWithLegacyIdDictionary, currentNamesHashSet, cancellationToken).ConfigureAwait(false);
            }

            if(migration.Collections)
            {
                // This step also runs when VirtualItems is false; it then works only with virtual
                // items that already existed.
                await this.ImportCollectionsAsync(migrationId, legacyItems, currentVitrualItemWithLegacyIdDictionary, migration.ReplaceCollectionIds, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Give a library item and a list of library items returns a list including the root item and the collection children recursivly
        /// </summary>
        private List<LegacyLibraryItemModel> FilterLegacyItemsByRootItem(string rootLibraryItemId, List<LegacyLibraryItemModel> legacyItems)
        {
            if(string.IsNullOrEmpty(rootLibraryItemId))
            {
                return legacyItems;
            }
            // SingleOrDefault throws if more than one loaded item has the root id, which can
            // happen when several libraries are combined.
            var rootItem= legacyItems.SingleOrDefault(i => i.Id == rootLibraryItemId);

            if(rootItem == null)
            {
                return new List<LegacyLibraryItemModel>();
            }

            var result = new List<LegacyLibraryItemModel>();
            result.Add(rootItem);

            // Breadth-first walk in which result also serves as the queue, and currentIndex marks
            // the next item to expand. The children of an item are the items whose CollectionIds
            // contain its id. Example: if A lists root R and B lists A, result becomes R, A, B.
            var currentIndex = 0;

            var idHashSet = new System.Collections.Generic.HashSet<string>();

            idHashSet.Add(rootItem.Id);

            while(currentIndex < result.Count)
            {
                var item = result[currentIndex];
                currentIndex++;
                var children  = legacyItems.Where(i => i.CollectionIds != null && i.CollectionIds.Contains(item.Id));

                if(!children.Any())
                {
                    continue;
                }

                // Skipping ids already reached keeps each item once and ends the walk even when
                // collection membership forms a cycle.
                var filteredChildren = children.Where(c => !idHashSet.Contains(c.Id));

                if(!filteredChildren.Any())
                {
                    continue;
                }

                result.AddRange(filteredChildren);
                // The lazy filter is read again here, before any of its ids are added, so it
                // yields the same children that were just appended.
                idHashSet.UnionWith(filteredChildren.Select(c => c.Id));
            }
            return result;
        }

        private async Task CreateLogEntryAsync(
            string migrationId,
            string text,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reloads the migration on every write so the latest State is seen. A Canceling state
            // throws OperationCanceledException, which is how cancellation stops a running import.
            // Apply throws InvalidOperationException if the migration is not Running.
            var currentModel = await this.migrationRepository.LoadAsync(new MigrationIdentifier(migrationId), cancellationToken).ConfigureAwait(false);
            ThrowIfCanceling(currentModel.Aggregate.State);
            currentModel.Aggregate.Apply(new MigrationCreateLogEntryRequest{ Text = text});
            await this.migrationRepository.UpdateAsync(currentModel, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        private static void ThrowIfCanceling(MigrationStateEnum state)
        {
            if(state == MigrationStateEnum.Canceling)
            {
                throw new OperationCanceledException();
            }
        }
        private async Task ImportItemsAsync(
            string migrationId,
            IEnumerable<LegacyLibraryItemModel> legacyItems,
            Dictionary<string, VirtualItemModel> currentVitrualItemWithLegacyIdDictionary,
            HashSet<string> currentNamesHashSet,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if(legacyItems == null)
            {
                return;
            }

            var count = 0;

            // Only legacy items with no existing virtual item for their id are imported. GroupBy
            // keeps the first item for each id, so an item present in several libraries is created
            // once.
            var missinglegacyItems =
                legacyItems
                    .Where(i => !currentVitrualItemWithLegacyIdDictionary.ContainsKey(i.Id))
                    .GroupBy(i => i.Id).Select(g => g.First()).ToList();

             var stopwatch = new Stopwatch();
            stopwatch.Start();
            // This first log write is also the first cancellation check, before any item is
            // created.
            await this.CreateLogEntryAsync(migrationId, $"{ missinglegacyItems.Count } Virtual Items to import", cancellationToken).ConfigureAwait(false);

            foreach(var newLegacyItem in missinglegacyItems)
            {
                var name = this.GetName(currentNamesHashSet, newLegacyItem.Name);
                var virtualItemImportRequest =
                    new VirtualItemImportRequest
                    {
                        Name = name,
                        Signature = newLegacyItem.Signature,
                        Description = newLegacyItem.Description,
                        ClientRestrictions = newLegacyItem.ClientRestrictions,
                        Linked = newLegacyItem.Linked,
                        LegacyId = newLegacyItem.Id,
                        Image = newLegacyItem.Graphic
                    };
                // The identifier is created without an id, and the returned model supplies both
                // the virtual item and its LegacyId.
                var result =
                    await this.virtualItemCommandHandler.HandleAsync(new VirtualItemCommand<VirtualItemImportRequest>(new VirtualItemIdentifier(), virtualItemImportRequest), cancellationToken).ConfigureAwait(false);

                // Recording the new item lets later name checks and the collection step see it.
                // Dictionary.Add throws if the returned LegacyId is already a key.
                currentVitrualItemWithLegacyIdDictionary.Add(result.LegacyId,result);
                currentNamesHashSet.Add(name.ToLowerInvariant());
                count++;
                // Every 100 items, progress is logged, which is also a cancellation point. The
                // estimate is the average seconds per item times the items left; for example, 100
                // done in 50 s with 250 left gives 0.5 × 250 = 125 s.
                if(count % 100 == 0)
                {
                    var itemsLeft = missinglegacyItems.Count - count;
                    var estimatedRemainingSeconds= stopwatch.Elapsed.TotalSeconds / count * itemsLeft;
                    await this.CreateLogEntryAsync(migrationId, $"Added {count}/{missinglegacyItems.Count} Virtual Items in {stopwatch.Elapsed.TotalSeconds} seconds. Estimated time left {estimatedRemainingSeconds} seconds", cancellationToken).ConfigureAwait(false);
                }
            }
            stopwatch.Stop();
            await this.CreateLogEntryAsync(migrationId, $"Finished Adding Virtual Items. Added {count} in {stopwatch.Elapsed.TotalSeconds} seconds", cancellationToken).ConfigureAwait(false);

        }
        
        private async Task ImportCollectionsAsync(
            string migrationId,
            IEnumerable<LegacyLibraryItemModel> legacyItems,
            Dictionary<string, VirtualItemModel> virtualItemDictionary,
            bool replaceCollectionIds = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if(legacyItems == null)
            {
                return;
            }

            // Keeps items that have legacy collection ids and already have a virtual item under
            // their legacy id.
            var legacyItemsWithCollectionIds = 
                legacyItems
                    .Where(i => i.CollectionIds != null && i.CollectionIds.Any())
                    .Where(i => virtualItemDictionary.ContainsKey(i.Id)).ToList();

            await this.CreateLogEntryAsync(migrationId, $"{ legacyItemsWithCollectionIds.Count } Virtual Item Collections to import", cancellationToken).ConfigureAwait(false);
            
            // All changes are computed before any is sent, so the number of real changes can be
            // logged up front.
            var updateCommands = new List<VirtualItemCommand<VirtualItemChangeCollectionIdsRequest>>();
            foreach(var legacyItem in legacyItemsWithCollectionIds)
            {
                if(legacyItem.CollectionIds != null && legacyItem.CollectionIds.Any())
                {
                    var currentItem = virtualItemDictionary[legacyItem.Id];
                    var collectionIds = this.GetCollectionIds(currentItem.Id, currentItem.CollectionIds, legacyItem.CollectionIds, virtualItemDictionary, replaceCollectionIds);
                    var currentCollectionIds = currentItem.CollectionIds == null ? new HashSet<string>() : new HashSet<string>(currentItem.CollectionIds);

                    // Items whose collection set would not change are skipped, so rerunning a
                    // migration sends no redundant commands.
                    if(collectionIds.SetEquals(currentCollectionIds))
                    {
                        continue;
                    }

                    var request = new VirtualItemChangeCollectionIdsRequest
                    {
                        CollectionIds = collectionIds,
                    };
                    var command = new VirtualItemCommand<VirtualItemChangeCollectionIdsRequest>(new VirtualItemIdentifier{ Id = currentItem.Id }, request);
                    updateCommands.Add(command);
                }
            }

            await this.CreateLogEntryAsync(migrationId, $"{ updateCommands.Count } Virtual Item Collections with changes to import", cancellationToken).ConfigureAwait(false);
            var count = 0;
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // Commands are sent one by one. An exception stops the loop, and the updates already
            // sent stay applied.
            foreach(var updateCommand in updateCommands)
            {
                await this.virtualItemCommandHandler.HandleAsync(updateCommand, cancellationToken).ConfigureAwait(false);
                count++;
                // The progress estimate here uses the same average-times-remaining calculation as
                // the item import.
                if(count % 100 == 0)
                {
                    var itemsLeft = updateCommands.Count - count;
                    var estimatedRemainingSeconds = stopwatch.Elapsed.TotalSeconds / count * itemsLeft;
                    await this.CreateLogEntryAsync(migrationId, $"Added {count}/{updateCommands.Count} Virtual Items Collections in {stopwatch.Elapsed.TotalSeconds} seconds. Estimated time left {estimatedRemainingSeconds} seconds", cancellationToken).ConfigureAwait(false);
                }
            }
            stopwatch.Stop();
            await this.CreateLogEntryAsync(migrationId, $"Finished Adding Virtual Item Collections. Added { count } in { stopwatch.Elapsed.TotalSeconds } seconds", cancellationToken).ConfigureAwait(false);
        }

        private HashSet<string> GetCollectionIds(string id, IEnumerable<string> currentCollectionIds, IEnumerable<string> legacyCollectionIds, Dictionary<string, VirtualItemModel> virtualItemDictionary, bool replaceCollectionIds = false)
        {
            var collectionIds = new HashSet<string>();

            // Without replacement, the item's current collection ids are kept and mapped legacy
            // ids are added. With replacement, only the mapped legacy ids remain.
            if(currentCollectionIds != null && !replaceCollectionIds)
            {
                collectionIds.UnionWith(currentCollectionIds);
            }

            if(legacyCollectionIds != null && legacyCollectionIds.Any())
            {
                foreach(var collectionId in legacyCollectionIds)
                {
                    // Legacy collection ids with no matching virtual item are dropped. Example:
                    // legacy {L1, L9}, where L1 maps to V1 and L9 is missing, with current {V5},
                    // gives {V5, V1}, or {V1} with replacement.
                    if(virtualItemDictionary.ContainsKey(collectionId))
                    {
                        collectionIds.Add(virtualItemDictionary[collectionId].Id);
                    }
                }
            }

            // The item's own id is removed so it never ends up listed as a collection of itself.
            if(collectionIds.Contains(id))
            {
                collectionIds.Remove(id);
            }
            return collectionIds;
        }

        private string GetName(
            HashSet<string> currentNamesHashSet,
            string name)
        {
            // The check runs on both the raw and the trimmed name, so the trimmed result goes
            // through the same rule.
            RequiredStringValidator.Validate(name, nameof(name));

            name = name.Trim();

            RequiredStringValidator.Validate(name, nameof(name));

            if(!currentNamesHashSet.Contains(name.ToLowerInvariant()))
            {
                return name;
            }
            // Appends " (2)", " (3)" and so on until the lowercased form is free. Example: with
            // "box" and "box (2)" taken, "Box" becomes "Box (3)". The chosen name is not added to
            // the set here; the caller adds it.
            var i = 2;
            while(true)
            {
                var newName = $"{name} ({i})";
                if(!currentNamesHashSet.Contains(newName.ToLowerInvariant()))
                {
                    return newName;
                }

                i++;
            }
        }

        private async Task<bool> UpdateVirtualItemChangeCollectionIdsAsync(
            VirtualItemModel currentVirtualItemModel,
            LegacyLibraryItemModel legacyVirtualItemModel,
            CancellationToken cancellationToken = default(CancellationToken))
          {
            // Compares the legacy collection ids exactly as given, without mapping them through
            // the dictionary, with the item's current ids. It returns true only when it sent a
            // change.
            var legacyCollectionIds = new HashSet<string>();

            if(legacyVirtualItemModel.CollectionIds != null && legacyVirtualItemModel.CollectionIds.Any())
            {
                legacyCollectionIds.UnionWith(legacyVirtualItemModel.CollectionIds);
            }

            var currentCollectionIds = new HashSet<string>();

            if(currentVirtualItemModel.CollectionIds != null)
            {
                currentCollectionIds.UnionWith(currentVirtualItemModel.CollectionIds);
            }

            if(legacyCollectionIds.SetEquals(currentCollectionIds))
            {
                return false;
            }

            var virtualItemChangeCollectionIdsRequest =
                new VirtualItemChangeCollectionIdsRequest
                {
                    CollectionIds = legacyCollectionIds.ToList()
                };
            await this.virtualItemCommandHandler.HandleAsync(new VirtualItemCommand<VirtualItemChangeCollectionIdsRequest>(new VirtualItemIdentifier(currentVirtualItemModel.Id), virtualItemChangeCollectionIdsRequest), cancellationToken).ConfigureAwait(false);

            return true;
        }

        private async Task<IEnumerable<VirtualItemModel>> GetAllVirtualItemsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {

            var items = new List<VirtualItemModel>();

            string continuationToken = null;

            // Starts with a null continuation token and feeds each page's token into the next
            // query until a page returns none. A page with null Items adds nothing but does not
            // stop the paging.
            while(true)
            {
                var page = await this.virtualItemReader.HandleAsync(new VirtualItemGetAllQuery{ PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel { ContinuationToken = continuationToken }}, cancellationToken).ConfigureAwait(false);

                if(page.Items != null)
                {
                    items.AddRange(page.Items);
                }

                if(page.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = page.ContinuationToken;
            }

            return items;
        }
    }
}
