namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    ///     The rerun information for a <see cref="CustomerLucidImport.Commands.CustomerLucidImportCommand" />
    /// </summary>
    public class CustomerLucidImportRerunRequest : ICustomerLucidImportRequest
    {
        /// <summary>
        ///     Initializes a new instance of <see cref="CustomerLucidImportRerunRequest" />
        /// </summary>
        public CustomerLucidImportRerunRequest()
        {
            // The default false makes the handler check the lock before rerunning; true skips that
            // check.
            Force = false;
        }

        /// <summary>
        ///     Gets or sets the force bool
        /// </summary>
        public bool Force { get; set; }
    }
}
