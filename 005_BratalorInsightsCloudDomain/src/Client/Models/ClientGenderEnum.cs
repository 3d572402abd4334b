/*
 * Gender values for a client: Male, Female and Other.
 */
namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public enum ClientGenderEnum
    {
        Male,
        Female,
        Other
    }
}
