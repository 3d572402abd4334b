/*
 * Carries no data; the command itself asks to drop the photo.
 */
namespace Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests
{
    public class AssociateRemoveImageRequest : IAssociateRequest
    {
        public AssociateRemoveImageRequest(): base()
        {

        }
    }
}
