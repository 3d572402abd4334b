/*
 * Carries gender and age, both nullable so either may be unset.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientContextModel
    {
        public ClientGenderEnum? Gender { get; set; }

        public double? Age { get; set; }
    }
}
