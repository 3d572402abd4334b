using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands
{
    /// <summary>
    ///     Command that applies to a Customer NetSuite Import.
    /// </summary>
    public class CustomerNetSuiteImportCommand<T> : AggregateCommand<CustomerNetSuiteImportIdentifier, T>
        where T : ICustomerNetSuiteImportRequest
    {
        /// <summary>
        ///     Basic constructor.
        /// </summary>
        /// <param name="identifier">Identifier.</param>
        /// <param name="request">Request.</param>
        public CustomerNetSuiteImportCommand(CustomerNetSuiteImportIdentifier identifier, T request, string userId = null)
            : base(identifier, request,userId)
        {
        }
    }
}
