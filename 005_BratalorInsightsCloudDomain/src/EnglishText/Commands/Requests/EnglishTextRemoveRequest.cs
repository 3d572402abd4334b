/*
 * Empty marker request; removal uses only the command's identifier.
 */
namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests
{
    public class EnglishTextRemoveRequest : IEnglishTextRequest
    {
    }
}
