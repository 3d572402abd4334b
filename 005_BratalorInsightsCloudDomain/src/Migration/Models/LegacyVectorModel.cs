namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// A legacy link between two items. Each side carries its own id, name and signature, so a pair
    /// can be read without looking either item up.
    /// </summary>
    public class LegacyVectorModel
    {
        /// <summary>
        /// Gets or sets the id of Item1
        /// </summary>
        public string Item1Id { get; set; }
        /// <summary>
        /// Gets or sets the id of the Item2
        /// </summary>
        public string Item2Id { get; set; }

        /// <summary>
        /// Gets or sets the name of Item1
        /// </summary>
        public string Item1Name { get; set; }
        /// <summary>
        /// Gets or sets the name of the Item2
        /// </summary>
        public string Item2Name { get; set; }

        /// <summary>
        /// Gets or sets the signature of Item1
        /// </summary>
        public string Item1Signature { get; set; }
        /// <summary>
        /// Gets or sets the signature of the Item2
        /// </summary>
        public string Item2Signature { get; set; }

    }
}
