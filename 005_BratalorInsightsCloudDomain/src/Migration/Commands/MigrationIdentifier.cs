using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands
{
    /// <summary>
    /// Defines identifier for an distributor migration
    /// </summary>
    public class MigrationIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Initializes a new MigrationIdentifier
        /// </summary>
        public MigrationIdentifier()
        {
        }

        /// <summary>
        /// Creates a new MigrationIdentifier instance
        /// </summary>
        /// <param name="id">The Id of the migration</param>
        public MigrationIdentifier(string id)
        {
            // The ETag is left unset, so an identifier built this way names the migration without
            // pinning a version.
            Id = id;
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="id">The Id of the migration</param>
        /// <param name="eTag">The etag</param>
        public MigrationIdentifier(string id, string eTag)
        {
            // Carries an ETag, which ties later use of this identifier to that version of the
            // migration.
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        [Identifier("Migrations")]
        public sealed override string Id { get; set; }
    }
}
