namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries
{
    using System;
    using Common.Models;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    /// <summary>
    ///     Query for getting all customer lucid import  information
    /// </summary>
    [Identifier("CustomerLucidImports")]
    public class CustomerLucidImportGetAllQuery
    {
        /// <summary>
        ///     Gets or sets the information necessary for paging results
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        ///     Gets or sets the date created filter lower threshold
        /// </summary>
        public DateTime? CreatedOnOrAfter { get; set; }
        
        /// <summary>
        ///     Gets or sets the date created filter upper threshold
        /// </summary>
        public DateTime? CreatedBefore { get; set; }
        
        /// <summary>
        ///     Gets or sets the date modified filter lower threshold
        /// </summary>
        public DateTime? ModifiedOnOrAfter { get; set; }
        
        /// <summary>
        ///     Gets or sets the date modified filter upper threshold
        /// </summary>
        public DateTime? ModifiedBefore { get; set; }

        /// <summary>
        ///     Gets or sets the process status filter
        /// </summary>
        public ProcessStatusEnum? Status { get; set; }
        
        /// <summary>
        ///     Gets or sets the LucidAccountID filter
        /// </summary>
        public string LucidAccountId { get; set; }
        
        /// <summary>
        ///     Gets or sets the search text
        /// </summary>
        public string SearchText { get; set; }
    }
}
