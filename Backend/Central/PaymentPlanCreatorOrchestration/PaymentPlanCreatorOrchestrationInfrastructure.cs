/*
 * Binds the payment plan creator orchestration to CentralStore. A repository stores orchestration
 * state and a reader queries it, and both take all their behaviour from the generic orchestration
 * base classes, supplying only the identifier and model types.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.PaymentPlanCreatorOrchestration;

public class PaymentPlanCreatorOrchestrationRepository : OrchestrationRepository<PaymentPlanCreatorOrchestrationIdentifier, PaymentPlanCreatorOrchestrationModel>, IPaymentPlanCreatorOrchestrationRepository
{
    public PaymentPlanCreatorOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Built on the same CentralStore type as the repository, so it reads what that repository stores.
/// </summary>
public class PaymentPlanCreatorOrchestrationReader : OrchestrationReader<PaymentPlanCreatorOrchestrationIdentifier, PaymentPlanCreatorOrchestrationModel>, IPaymentPlanCreatorOrchestrationReader
{
    public PaymentPlanCreatorOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
