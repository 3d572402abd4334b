/*
 * Names one client import by Id; unlike the note queries, it carries no account or client id.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Queries
{
    public class ClientImportGetByIdQuery
    {
        [Identifier("ClientImports")]
        public string Id { get; set; }
    }
}
