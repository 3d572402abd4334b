using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// Defines a model on a library item
    /// </summary>
    public class LegacyLibraryItemModel
    {
        /// <summary>
        /// Gets or sets the distributor id
        /// </summary>
        public String DistributorId { get; set; }
        /// <summary>
        /// Gets or sets the id of the item
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the name of the item
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the description of the item
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the ids of the collections that this itemis tied to
        /// </summary>
        public IEnumerable<string> CollectionIds { get; set; }

        /// <summary>
        /// Gets or sets the client restrictions
        /// </summary>
        public ClientRestrictionsModel ClientRestrictions { get; set; }

        /// <summary>
        /// Gets or sets the signature
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// gets or sets the flag as to whether this item is linked to the parent
        /// </summary>
        public bool Linked { get; set; }


        /// <summary>
        /// Gets or sets the graphic of the item
        /// </summary>
        public LegacyDistributorProductGraphicModel Graphic { get; set; }
    }
}
