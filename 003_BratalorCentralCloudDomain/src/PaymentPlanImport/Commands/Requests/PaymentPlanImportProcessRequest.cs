/*
 * Empty request type, marked as a payment plan import request, that carries no data.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportProcessRequest : IPaymentPlanImportRequest
    {
        // Nothing yet
    }
}
