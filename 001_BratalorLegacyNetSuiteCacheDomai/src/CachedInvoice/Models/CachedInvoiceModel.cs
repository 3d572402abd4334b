/*
 * Wraps an InvoiceModel in the shared CachedAggregateModel base, like the other cached aggregate
 * models.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Models
{
    public class CachedInvoiceModel : CachedAggregateModel<InvoiceModel>, IAggregateModel
    {
    }
}
