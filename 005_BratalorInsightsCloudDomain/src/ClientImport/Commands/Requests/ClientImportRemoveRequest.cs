/*
 * Carries no data; the identifier alone selects the import to delete.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests
{
    public class ClientImportRemoveRequest: IAggregateRequest
    {

    }
}
