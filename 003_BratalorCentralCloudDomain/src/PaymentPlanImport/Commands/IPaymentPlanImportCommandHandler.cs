/*
 * Declares payment plan import commands for adding an import and rerunning one. Both return the
 * import model, so a rerun hands back the same type as the first add.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;

public interface IPaymentPlanImportCommandHandler
{
    Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportAddRequest> command, CancellationToken cancellationToken = default);
    Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportRerunRequest> command, CancellationToken cancellationToken = default);
}
