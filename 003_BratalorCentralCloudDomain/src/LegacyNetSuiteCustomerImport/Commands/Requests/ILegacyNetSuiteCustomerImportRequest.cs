using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a legacy net suite customer import command can carry.
    /// </summary>
    public interface ILegacyNetSuiteCustomerImportRequest : IAggregateRequest
    {
    }
}
