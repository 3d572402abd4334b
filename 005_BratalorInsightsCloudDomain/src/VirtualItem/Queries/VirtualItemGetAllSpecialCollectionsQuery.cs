/*
 * An empty query with no parameters; the type alone names the request.
 */
namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetAllSpecialCollectionsQuery
    {
    }
}
