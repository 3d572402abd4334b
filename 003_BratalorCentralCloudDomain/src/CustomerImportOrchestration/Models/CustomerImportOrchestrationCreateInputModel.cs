/*
 * Input for creating a customer import orchestration, where Full starts false unless the caller
 * sets it.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models
{
    public class CustomerImportOrchestrationCreateInputModel
    {
        public CustomerImportOrchestrationCreateInputModel()
        {
            Full = false;
        }

        public bool Full { get; set; }
    }
}
