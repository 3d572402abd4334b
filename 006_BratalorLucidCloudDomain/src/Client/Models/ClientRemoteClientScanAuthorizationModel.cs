/*
 * Captures a scan authorization as its creation time plus the attached scan preferences. Both are
 * marked required for annotation validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientRemoteClientScanAuthorizationModel
    {
        [Required]
        public DateTime CreateDate { get; set; }
        
        [Required]
        public ScanPreferencesModel ScanPreferences { get; set; }
    }
}
