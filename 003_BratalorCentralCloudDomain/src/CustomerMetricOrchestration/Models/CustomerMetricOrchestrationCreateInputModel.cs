/*
 * Input holding a single Full flag, which the constructor sets to false until a caller changes it.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models
{
    public class CustomerMetricOrchestrationCreateInputModel
    {
        public CustomerMetricOrchestrationCreateInputModel()
        {
            Full = false;
        }

        public bool Full { get; set; }
    }
}
