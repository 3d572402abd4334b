/*
 * Optional gender and age: both are nullable, so either may be unknown.
 */
namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientContextModel
    {
        public ClientGenderEnum? Gender { get; set; }

        public double? Age { get; set; }
    }
}
