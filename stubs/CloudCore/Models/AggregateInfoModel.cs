// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Models;

public class AggregateInfoModel
{
    public string CreatedByUserId { get; set; }

    public DateTime CreatedDate { get; set; }

    public string LastModifiedByUserId { get; set; }

    public DateTime LastModifiedDate { get; set; }

    public int Version { get; set; }
}
