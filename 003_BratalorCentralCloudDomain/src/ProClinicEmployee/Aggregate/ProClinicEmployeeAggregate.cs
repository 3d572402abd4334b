/*
 * Aggregate for a clinic employee that holds only a validated Id. The private constructor and
 * private setter leave creation and assignment to code with private access.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Aggregate
{
    public class ProClinicEmployeeAggregate : IAggregate
    {
        private string? id;

        private ProClinicEmployeeAggregate()
        {
        }

        [Identifier("ProClinicEmployees")]
        public string? Id
        {
            get => id;

            private set
            {
                // Every assignment goes through RequiredStringValidator before the field changes,
                // so a value the validator rejects by throwing leaves id unchanged.
                RequiredStringValidator.Validate(value, $"{nameof(Id)}");

                id = value;
            }
        }
    }
}
