using ZettaVision.CloudCore.Domain.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Infrastructure;

/// <summary>
///     The contract that represents the interface of how to interact with model storage with its status state
/// </summary>
public interface
    ISubscriptionServiceCreditNetSuiteImportRepository : IWithStatus<SubscriptionServiceCreditNetSuiteImportStatusEnum>
{
}
