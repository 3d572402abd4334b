/*
 * Requests a single import by its id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;

public class CustomerCompassImportGetByIdQuery
{
    [Identifier("CustomerCompassImports")]
    public string? Id { get; set; }
}
