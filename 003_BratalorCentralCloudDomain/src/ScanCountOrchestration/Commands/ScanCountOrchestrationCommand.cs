using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands
{
    /// <summary>
    /// Represents a <see cref="ScanCountOrchestrationCommand{T}"/> aggregate command
    /// </summary>
    /// <typeparam name="T"><see cref="IAggregateRequest"/></typeparam>
    public class ScanCountOrchestrationCommand<T> : AggregateCommand<ScanCountOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationCommand{T}"/> class.
        /// </summary>
        /// <param name="identifier"><see cref="ScanCountOrchestrationIdentifier"/></param>
        /// <param name="request"><typeparamref name="T"/></param>
        public ScanCountOrchestrationCommand(ScanCountOrchestrationIdentifier identifier, T request)
            : base(identifier, request)
        {

        }
    }
}
