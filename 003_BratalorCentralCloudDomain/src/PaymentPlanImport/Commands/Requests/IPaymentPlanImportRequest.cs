using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a payment plan import command can carry.
    /// </summary>
    public interface IPaymentPlanImportRequest : IAggregateRequest
    {
    }
}
