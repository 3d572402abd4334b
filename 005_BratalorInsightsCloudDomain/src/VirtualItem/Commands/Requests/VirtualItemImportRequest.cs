/*
 * Has the same fields as the import-for-aggregate request, but carries Image as a
 * LegacyDistributorProductGraphicModel instead of the master-and-HTML image model.
 */
using System.ComponentModel.DataAnnotations;

using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemImportRequest : IVirtualItemRequest
    {
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public string Signature { get; set; }

        public bool Linked { get; set; }

        [Required]
        public string LegacyId { get; set; }

        public LegacyDistributorProductGraphicModel Image { get; set; }

        public string CollectionId { get; set; }
    }
}
