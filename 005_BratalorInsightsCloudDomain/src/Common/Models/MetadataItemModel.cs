namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    /// <summary>
    /// One name and value line written above an export's rows (run date, count, filters used).
    /// </summary>
    public class MetadataItemModel
    {
        public MetadataItemModel(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
