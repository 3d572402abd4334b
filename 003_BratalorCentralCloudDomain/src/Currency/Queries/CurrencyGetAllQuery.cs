/*
 * Requests the currency list directly from the site settings, uncached.
 */
namespace Bratalor.Central.Cloud.Domain.Currency.Queries;

public class CurrencyGetAllQuery
{
}
