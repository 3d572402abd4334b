using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a pro license command can carry.
    /// </summary>
    public interface IProLicenseRequest : IAggregateRequest
    {
    }
}
