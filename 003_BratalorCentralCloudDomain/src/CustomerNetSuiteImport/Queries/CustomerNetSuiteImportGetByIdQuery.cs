using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries
{
    /// <summary>
    ///     Does a get by id.
    /// </summary>
    public class CustomerNetSuiteImportGetByIdQuery
    {
        /// <summary>
        /// Id to filter results by.
        /// </summary>
        [Identifier("CustomerNetSuiteImports")]
        public string Id { get; set; }
    }
}
