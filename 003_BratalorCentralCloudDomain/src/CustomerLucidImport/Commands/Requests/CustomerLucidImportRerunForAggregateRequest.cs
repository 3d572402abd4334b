namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using System;

    /// <summary>
    ///     A model for passing to the aggregate when rerunning an aggregate.
    /// </summary>
    public class CustomerLucidImportRerunForAggregateRequest
    {
        /// <summary>
        ///     Initializes a new instance of <see cref="CustomerLucidImportRerunForAggregateRequest" />
        /// </summary>
        public CustomerLucidImportRerunForAggregateRequest()
        {
            // Without force, the rerun follows the normal lock rules.
            Force = false;
        }

        /// <summary>
        ///     Gets or sets the force bool
        /// </summary>
        public bool Force { get; set; }
        
        /// <summary>
        ///     Gets or sets the customer last modified date
        /// </summary>
        public DateTime CustomerLastModifiedDate { get; set; }
    }
}
