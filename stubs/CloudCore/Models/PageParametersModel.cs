// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Models;

public class PageParametersModel
{
    public string ContinuationToken { get; set; }

    public int? MaxItemCount { get; set; }
}
