// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.Metadata.Queries;

public class MetadataGetAllQuery
{
    public string ResourceType { get; set; }
    public IEnumerable<long> ResourceIds { get; set; }
    public PageParametersModel PageParameters { get; set; }
}
