/*
 * Query for listing all software products, with a Currency that is not marked Required.
 */
namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries
{
    public class SoftwareProductGetAllQuery
    {
        public string Currency { get; set; }
    }
}
