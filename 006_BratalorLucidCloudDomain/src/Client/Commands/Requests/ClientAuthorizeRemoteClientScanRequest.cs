/*
 * Carries the scan preferences that the aggregate turns into a new or replaced scan authorization.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientAuthorizeRemoteClientScanRequest : IClientRequest
    {
        [Required]
        public ScanPreferencesModel ScanPreferences { get; set; }
    }
}
