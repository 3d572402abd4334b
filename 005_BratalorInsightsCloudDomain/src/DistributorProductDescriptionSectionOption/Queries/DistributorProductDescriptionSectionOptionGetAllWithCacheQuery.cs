namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries
{
    /// <summary>
    /// The same as DistributorProductDescriptionSectionOptionGetAllQuery, answered from the cache when it can be.
    /// </summary>
    public class DistributorProductDescriptionSectionOptionGetAllWithCacheQuery
    {
        public bool? Archived { get; set; }

        public string Language { get; set; }
    }
}
