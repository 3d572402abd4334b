using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands
{
    /// <summary>
    /// Identifier of an <see cref="Distributor"/>.
    /// </summary>
    public class DistributorIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Initialises an instance of the <see cref="DistributorIdentifier"/>.
        /// </summary>
        public DistributorIdentifier() { }

        /// <summary>
        /// Initialises an instance of the <see cref="DistributorIdentifier"/> with the <paramref name="id"/> provided.
        /// </summary>
        /// <param name="id">The identifier of the <see cref="Distributor"/>.</param>
        public DistributorIdentifier(string id)
        {
            // Only the id is set; the e-tag keeps its default, so a caller needing an optimistic
            // concurrency check must use the two-argument constructor.
            Id = id;
        }

        /// <summary>
        /// Initialises an instance of the <see cref="DistributorIdentifier"/> with the <paramref name="id"/> and <paramref name="eTag"/> provided.
        /// </summary>
        /// <param name="id">The identifier of the <see cref="Distributor"/>.</param>
        /// <param name="eTag">The e-tag of the <see cref="Distributor"/>.</param>
        public DistributorIdentifier(string id, string eTag)
        {
            // Both values are kept together so an update can be checked against the stored version
            // of the distributor.
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// The identifier of the <see cref="Distributor"/>.
        /// </summary>
        [Identifier("Distributors")]
        public override sealed string Id { get; set; }
    }
}
