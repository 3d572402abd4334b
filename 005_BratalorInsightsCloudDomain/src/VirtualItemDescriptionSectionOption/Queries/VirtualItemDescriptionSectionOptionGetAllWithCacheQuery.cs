namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries
{
    /// <summary>
    /// The same as VirtualItemDescriptionSectionOptionGetAllQuery, answered from the cache when it can be.
    /// </summary>
    public class VirtualItemDescriptionSectionOptionGetAllWithCacheQuery
    {
        public bool? Archived { get; set; }

        public string Language { get; set; }
    }
}
