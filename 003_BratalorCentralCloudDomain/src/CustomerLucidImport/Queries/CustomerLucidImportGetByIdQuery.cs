namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries
{
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    ///     Query for getting customer lucid import information by the id
    /// </summary>
    public class CustomerLucidImportGetByIdQuery
    {
        /// <summary>
        ///     Gets or sets the id
        /// </summary>
        [Identifier("CustomerLucidImports")] public string Id { get; set; }
    }
}
