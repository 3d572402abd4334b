namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands
{
    using Requests;
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    ///     A command class for Customer Lucid Import.
    /// </summary>
    /// <typeparam name="T">The type of the request.</typeparam>
    public class CustomerLucidImportCommand<T> : AggregateCommand<CustomerLucidImportIdentifier, T> where T : ICustomerLucidImportRequest
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="request">The request.</param>
        /// <param name="userId">The user Id.</param>
        public CustomerLucidImportCommand(CustomerLucidImportIdentifier identifier, T request, string userId = default)
            : base(identifier, request, userId)
        {
        }
    }
}
