// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

public class PagedResult<T>
{
    public IEnumerable<T> Items { get; set; } = new List<T>();

    public string ContinuationToken { get; set; }

    public int Count { get; set; }
}
