/*
 * Records a client's remote-link state: invite send time and type, link date, linked user id,
 * share authorization date and scan authorization. Every member may be null.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientRemoteClientModel
    {
        public DateTime? InviteLastSent { get; set; }
        
        public DateTime? LinkedDate { get; set; }
        
        public string UserId { get; set; }
        
        public ClientRemoteInvitationTypeEnum? InviteLastSentType { get; set; }
        
        public DateTime? ShareAuthorizedDate { get; set; }

        public ClientRemoteClientScanAuthorizationModel ScanAuthorization { get; set; }
    }
}
