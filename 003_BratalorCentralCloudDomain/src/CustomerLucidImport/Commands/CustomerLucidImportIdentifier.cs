namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands
{
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    ///     The identifier for the aggregate
    /// </summary>
    /// <remarks>
    ///     The base class contains an ETag
    /// </remarks>
    public class CustomerLucidImportIdentifier : AggregateIdentifier
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public CustomerLucidImportIdentifier()
        {
        }

        /// <summary>
        ///     Constructor that takes in an id
        /// </summary>
        /// <param name="id">the is to use</param>
        public CustomerLucidImportIdentifier(string id) => Id = id;

        /// <summary>
        ///     Constructor that takes in an id and eTag
        /// </summary>
        /// <param name="id">the id to use</param>
        /// <param name="eTag">the eTag to use</param>
        public CustomerLucidImportIdentifier(string id, string eTag)
        {
            // Both values are needed for an optimistic-concurrency load or update; ProcessAsync
            // builds this from the model's id and ETag.
            Id = id;
            // The ETag is left as given, so an empty or null value passes through to whatever
            // later compares it.
            ETag = eTag;
        }

        /// <inheritdoc />
        [Identifier("CustomerLucidImports")] public sealed override string Id { get; set; }
    }
}
