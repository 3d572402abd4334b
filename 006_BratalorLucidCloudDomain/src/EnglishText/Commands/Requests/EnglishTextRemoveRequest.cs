/*
 * Empty request that marks the remove command.
 */
namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests
{
    public class EnglishTextRemoveRequest : IEnglishTextRequest
    {
    }
}
