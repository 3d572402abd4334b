/*
 * Claim state of a license; every field is nullable, so unknown stays distinct from false.
 */
namespace Bratalor.Central.Cloud.Domain.ProLicense.Models;

#nullable disable
public class ProLicenseClaimModel
{
    public DateTime? ClaimedDate { get; set; }
    public DateTime? LastValidated { get; set; }
    public bool? IsClaimed { get; set; }
}
