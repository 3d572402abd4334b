namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands
{
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    ///     The identifier for the aggregate
    /// </summary>
    /// <remarks>
    ///     The base class contains an ETag
    /// </remarks>
    public class CustomerMetricOrchestrationIdentifier : AggregateIdentifier
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public CustomerMetricOrchestrationIdentifier()
        {
        }

        /// <summary>
        ///     Constructor that takes in an id
        /// </summary>
        /// <param name="id">the is to use</param>
        public CustomerMetricOrchestrationIdentifier(string id) => Id = id;

        /// <summary>
        ///     Constructor that takes in an id and eTag
        /// </summary>
        /// <param name="id">the id to use</param>
        /// <param name="eTag">the eTag to use</param>
        public CustomerMetricOrchestrationIdentifier(string id, string eTag)
        {
            // Both values are needed for an optimistic-concurrency load or update; an identifier
            // built with only the id carries no ETag for that check.
            Id = id;
            // The ETag is left as given, so an empty or null value passes through to whatever
            // later compares it.
            ETag = eTag;
        }

        /// <inheritdoc />
        [Identifier("CustomerMetricOrchestrations")] public sealed override string Id { get; set; }
    }
}
