/*
 * Holds the email and fax contact details for a sales order.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Models;

public class SalesOrderContactInfoModel
{
    public string Email { get; set; }

    public string Fax { get; set; }
}
