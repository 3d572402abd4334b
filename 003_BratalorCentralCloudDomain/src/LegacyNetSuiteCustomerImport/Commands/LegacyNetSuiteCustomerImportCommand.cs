/*
 * Generic command that pairs an import identifier with a request payload and an optional user id,
 * and passes all three to the base aggregate command; T is limited to import request types.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands
{
    public class LegacyNetSuiteCustomerImportCommand<T> : AggregateCommand<LegacyNetSuiteCustomerImportIdentifier, T> where T : ILegacyNetSuiteCustomerImportRequest
    {
        public LegacyNetSuiteCustomerImportCommand(
            LegacyNetSuiteCustomerImportIdentifier identifier,
            T request,
            string userId = null
        ) : base(identifier, request, userId) { }
    }
}
