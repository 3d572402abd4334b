using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Aggregate;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Infrastructure
{
    /// <summary>
    /// Loads and saves payment plan import aggregates.
    /// </summary>
    public interface IPaymentPlanImportRepository : IAggregateRepository<PaymentPlanImportIdentifier, PaymentPlanImportAggregate, PaymentPlanImportModel>
    {
    }
}
