/*
 * Wraps a request implementing IInsightsAccountImportRequest in an AggregateCommand for one
 * InsightsAccountImportIdentifier, passing identifier, request and user id to the base
 * constructor.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Aggregates.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands
{
    public class InsightsAccountImportCommand<T> : AggregateCommand<InsightsAccountImportIdentifier, T>
        where T : IInsightsAccountImportRequest
    {
        /// <summary>
        /// Callers may omit userId, and it then defaults to null.
        /// </summary>
        public InsightsAccountImportCommand(InsightsAccountImportIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
