/*
 * Requests the currency list through the handler's one-hour cache.
 */
namespace Bratalor.Central.Cloud.Domain.Currency.Queries;

public class CurrencyGetAllFromCacheQuery
{
}
