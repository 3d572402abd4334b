namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// Legacy product graphic file. Md5Hash and Length describe the file at FilePath.
    /// </summary>
    public class LegacyDistributorProductGraphicModel
    {
        /// <summary>
        /// Gets or sets the file path
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets the md5 hash of the file
        /// </summary>
        public string Md5Hash { get; set; }

        /// <summary>
        /// Gets or sets the length of the file
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// Gets or sets the mime type
        /// </summary>
        public string MimeType { get; set; }
    }
}
