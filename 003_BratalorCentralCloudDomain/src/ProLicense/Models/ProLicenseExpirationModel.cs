/*
 * Expiration data of a license; ProLicenseMapper fills either date with DateTime.MinValue when the
 * source has none.
 */
namespace Bratalor.Central.Cloud.Domain.ProLicense.Models;

#nullable disable
public class ProLicenseExpirationModel
{
    public DateTime? Date { get; set; }
    public DateTime? KillDate { get; set; }
    public bool? IsActive { get; set; }
}
