/*
 * Connects the referral bonus orchestration's repository and reader interfaces to Central's
 * document store. Each class only hands the CentralStore to the generic OrchestrationRepository or
 * OrchestrationReader base, which holds all the behaviour, keyed by
 * ReferralBonusOrchestrationIdentifier.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.ReferralBonusOrchestration;

public class ReferralBonusOrchestrationRepository : OrchestrationRepository<ReferralBonusOrchestrationIdentifier, ReferralBonusOrchestrationModel>, IReferralBonusOrchestrationRepository
{
    public ReferralBonusOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

public class ReferralBonusOrchestrationReader : OrchestrationReader<ReferralBonusOrchestrationIdentifier, ReferralBonusOrchestrationModel>, IReferralBonusOrchestrationReader
{
    public ReferralBonusOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
