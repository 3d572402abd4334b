namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries
{
    /// <summary>
    /// Every option, sorted by Order, with names translated into Language when given.
    /// </summary>
    public class VirtualItemDescriptionSectionOptionGetAllQuery
    {
        public bool? Archived { get; set; }

        public string Language { get; set; }
    }
}
