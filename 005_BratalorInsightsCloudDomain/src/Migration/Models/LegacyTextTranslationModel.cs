namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// One translated text. It is keyed by Id and CollectionId, and Language tells it apart from
    /// other translations.
    /// </summary>
    public class LegacyTextTranslationModel
    {
        /// <summary>
        /// Gets or sets the language
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the collection id
        /// </summary>
        public string CollectionId { get; set; }

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the text translation
        /// </summary>
        public string Text { get; set; }

    }
}
