/*
 * Connects the scan count orchestration's repository and reader interfaces to Central's document
 * store. Both classes pass the CentralStore to the generic OrchestrationRepository and
 * OrchestrationReader bases, which hold all the behaviour for models keyed by
 * ScanCountOrchestrationIdentifier.
 */
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.ScanCountOrchestration;

public class ScanCountOrchestrationRepository : OrchestrationRepository<ScanCountOrchestrationIdentifier, ScanCountOrchestrationModel>, IScanCountOrchestrationRepository
{
    public ScanCountOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

public class ScanCountOrchestrationReader : OrchestrationReader<ScanCountOrchestrationIdentifier, ScanCountOrchestrationModel>, IScanCountOrchestrationReader
{
    public ScanCountOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
