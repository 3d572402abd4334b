using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Sent to create a new migration
    /// </summary>
    public class MigrationCreateRequest : IMigrationRequest
    {
        /// <summary>
        /// Initializes a new MigrationCreateRequest instance
        /// </summary>
        public MigrationCreateRequest()
        {
            // By default a new migration is enqueued to run straight away, with virtual items,
            // collections and collection id replacement all off. The id lists and
            // RootLibraryItemId stay null unless the caller sets them.
            Enqueue = true;
            VirtualItems = false;
            Collections = false;
            ReplaceCollectionIds = false;
        }

        /// <summary>
        /// Gets or sets the flag as to whether the migration should be enqueued
        /// </summary>
        public bool Enqueue { get; set; }

        /// <summary>
        /// Gets or sets the ids of the distributors to migrate
        /// </summary>
        public IEnumerable<string> DistributorIds { get; set; }

        /// <summary>
        /// Gets or sets all library ids to use to convert from virtual item id to collection id
        /// </summary>
        public IEnumerable<string> VirtualItemLibraryIds { get; set; }

        /// <summary>
        /// Gets or sets all library to use to convert from collection id to new collection id
        /// </summary>
        public IEnumerable<string> CollectionLibraryIds { get; set; }

        /// <summary>
        /// Gets or sets a flag as to whether virtual items should be migrated
        /// </summary>
        public bool VirtualItems { get; set; }

        /// <summary>
        /// Gets or sets a flag as to whether collections should be migrated
        /// </summary>
        public bool Collections { get; set; }

        /// <summary>
        /// Gets or sets a flag as to whether is called replaceCollectionIds
        /// </summary>
        public bool ReplaceCollectionIds { get; set; }

        /// <summary>
        /// Gets or sets the root library id to replicate
        /// </summary>
        public string RootLibraryItemId { get; set; }
    }
}
