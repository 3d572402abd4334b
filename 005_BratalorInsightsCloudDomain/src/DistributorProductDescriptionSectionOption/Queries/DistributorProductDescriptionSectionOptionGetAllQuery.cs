namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries
{
    /// <summary>
    /// Every option, sorted by Order, with names translated into Language when given.
    /// </summary>
    public class DistributorProductDescriptionSectionOptionGetAllQuery
    {
        public bool? Archived { get; set; }

        public string Language { get; set; }
    }
}
