/*
 * Caller-facing rerun request holding only a Force flag, which is false by default; it carries no
 * last-modified date.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportRerunRequest : IPaymentPlanImportRequest
    {
        public PaymentPlanImportRerunRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }
    }
}
