/*
 * Query naming a single license by its account id and license id.
 */
namespace Bratalor.Central.Cloud.Domain.CompassLicense.Queries
{
    public class CompassLicenseGetByIdQuery
    {
        public string AccountId { get; set; }
        public string Id { get; set; }
    }
}
