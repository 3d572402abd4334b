namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using System;

    /// <summary>
    ///     A model for passing to the aggregate when creating or updating an aggregate.
    /// </summary>
    public class CustomerLucidImportAddForAggregateRequest
    {
        /// <summary>
        ///     Gets or sets the customer last modified date
        /// </summary>
        public DateTime CustomerLastModifiedDate { get; set; }
    }
}
