/*
 * Binds customer-import orchestrations to the shared generic code. Reads come from
 * OrchestrationReader over the collection its identifier type maps to, and writes come from
 * OrchestrationRepository.
 */
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using Backend.Central.Common;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerImportOrchestration;

/// <summary>
/// Newest-first lists without History, and by-id reads that throw on a missing id, all come from
/// the base.
/// </summary>
public class CustomerImportOrchestrationReader : OrchestrationReader<CustomerImportOrchestrationIdentifier, CustomerImportOrchestrationModel>, ICustomerImportOrchestrationReader
{
    public CustomerImportOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

public class CustomerImportOrchestrationRepository : OrchestrationRepository<CustomerImportOrchestrationIdentifier, CustomerImportOrchestrationModel>, ICustomerImportOrchestrationRepository
{
    public CustomerImportOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}
