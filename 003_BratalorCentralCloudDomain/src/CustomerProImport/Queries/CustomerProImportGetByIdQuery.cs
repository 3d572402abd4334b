/*
 * Fetches one customer pro import by Id, tagged with the CustomerProImports identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;

public class CustomerProImportGetByIdQuery
{
    [Identifier("CustomerProImports")]
    public string Id { get; set; }
}
