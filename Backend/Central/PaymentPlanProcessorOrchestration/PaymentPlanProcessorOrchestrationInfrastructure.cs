/*
 * Binds the payment plan processor orchestration to CentralStore. A repository stores
 * orchestration state and a reader queries it, and both inherit all their behaviour from the
 * generic orchestration base classes, adding only the identifier and model types.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.PaymentPlanProcessorOrchestration;

public class PaymentPlanProcessorOrchestrationRepository : OrchestrationRepository<PaymentPlanProcessorOrchestrationIdentifier, PaymentPlanProcessorOrchestrationModel>, IPaymentPlanProcessorOrchestrationRepository
{
    public PaymentPlanProcessorOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Built on the same CentralStore type as the repository, so it reads the processor records stored
/// there.
/// </summary>
public class PaymentPlanProcessorOrchestrationReader : OrchestrationReader<PaymentPlanProcessorOrchestrationIdentifier, PaymentPlanProcessorOrchestrationModel>, IPaymentPlanProcessorOrchestrationReader
{
    public PaymentPlanProcessorOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
