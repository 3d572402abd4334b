/*
 * Client aggregate state implementing IAggregateModel. It holds the account, client and parent
 * ids, the ETag and aggregate info, and nested image, person, contact and remote-client parts. The
 * class carries no validation attributes, so any field may be null.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientModel : IAggregateModel
    {
        public ClientModel()
        {
            // A new model starts with zero referred clients.
            ReferredClientCount = 0;
        }

        public string AccountId { get; set; }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public MasterAndHtmlImageModel Image { get; set; }

        public ClientPersonInfoModel PersonInfo { get; set; }

        public ClientContactInfoModel ContactInfo { get; set; }

        public string ParentId { get; set; }

        public ClientRemoteClientModel RemoteClient { get; set; }

        public bool Archived { get; set; }

        public string ReferredByClientId { get; set; }

        public int ReferredClientCount { get; set; }
    }
}
