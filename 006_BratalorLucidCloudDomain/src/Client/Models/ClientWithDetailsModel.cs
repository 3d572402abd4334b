/*
 * Bundles one client with related data for a detailed view. That data covers its parent and
 * children as summaries, its client groups, its scans and a remote link invite URL. Only the
 * client itself is marked required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientWithDetailsModel
    {
        [Required]
        public ClientModel Client { get; set; }
        
        public ClientSummaryModel Parent { get; set; }
        
        /// <summary>
        /// Optional
        /// </summary>
        public IEnumerable<ClientSummaryModel> Children { get; set; }
        
        /// <summary>
        /// Optional
        /// </summary>
        public IEnumerable<ClientGroup.Models.ClientGroupSummaryModel> ClientGroups { get; set; }
        
        /// <summary>
        /// Optional
        /// </summary>
        public IEnumerable<ScanSummaryModel> Scans { get; set; }
        
        public bool HasMoreScans { get; set; }
        
        /// <summary>
        /// Holds a plain string here, not the ClientRemoteLinkInviteUrlModel wrapper.
        /// </summary>
        public string RemoteLinkInviteUrl { get; set; }
    }
}
