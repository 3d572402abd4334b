namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model used to create the <see cref="ScanCountOrchestrationModel"/>
    /// </summary>
    public class ScanCountOrchestrationCreateInputModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationCreateInputModel"/> class.
        /// </summary>
        public ScanCountOrchestrationCreateInputModel()
        {
        }
    }
}
