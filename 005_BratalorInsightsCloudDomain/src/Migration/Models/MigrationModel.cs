using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Address.Domain.Distributors.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// Defines a model on an migration
    /// </summary>
    public class MigrationModel : IAggregateModel
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the eTag
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        /// Gets or sets information on the aggregate
        /// </summary>
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// Gets or sets the error message.  This is populated when the state is "ERROR"
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets the state of the import for the given distributor
        /// </summary>
        [EnumDataType(typeof(MigrationStateEnum))]
        public MigrationStateEnum State { get; set; }

        /// <summary>
        /// Gets or sets all log entries
        /// </summary>
        public IEnumerable<string> Log { get; set; }

        /// <summary>
        /// The date and time the an import request was made to cancel the import.
        /// </summary>
        public DateTime? CancelRequestedDate { get; set; }

        /// <summary>
        /// Gets or sets a UTC datetime of the last time that an import of a distributor was started
        /// </summary>
        public DateTime? RunDate { get; set; }

        /// <summary>
        /// Gets or sets the ids of the distributors to migrate
        /// </summary>
        public IEnumerable<string> DistributorIds { get; set; }

        /// <summary>
        /// Gets or sets the root library item id of the heirarchy to replicate
        /// </summary>
        public string RootLibraryItemId { get; set; }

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
    }
}
