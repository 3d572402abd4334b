using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands
{
    /// <summary>
    /// Identifies one processor run; the attribute names the container the runs are kept in.
    /// </summary>
    public class PaymentPlanProcessorOrchestrationIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// PaymentPlanProcessorOrchestrations container name
        /// </summary>
        [Identifier("PaymentPlanProcessorOrchestrations")]
        public sealed override string Id { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public PaymentPlanProcessorOrchestrationIdentifier()
        {
        }

        /// <summary>
        /// Id Constructor
        /// </summary>
        /// <param name="id"></param>
        public PaymentPlanProcessorOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Full Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="eTag"></param>
        public PaymentPlanProcessorOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }
    }
}
