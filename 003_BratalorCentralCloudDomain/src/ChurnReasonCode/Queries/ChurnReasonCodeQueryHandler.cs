/*
 * Fetches the reason codes from the billing service's web client and maps each one to a
 * ChurnReasonCodeModel, copying only the code and the description.
 */
using Bratalor.Central.Cloud.Domain.ChurnReasonCode.Models;
using Bratalor.Chargify.Domain.ReasonCode;

namespace Bratalor.Central.Cloud.Domain.ChurnReasonCode.Queries
{
    /// <summary>
    /// The churn reason codes set up in the billing service, in the order it lists them.
    /// </summary>
    public class ChurnReasonCodeQueryHandler : IChurnReasonCodeQueryHandler
    {
        private readonly IReasonCodeWebClient reasonCodeWebClient;

        public ChurnReasonCodeQueryHandler(IReasonCodeWebClient reasonCodeWebClient)
        {
            this.reasonCodeWebClient = reasonCodeWebClient;
        }

        public async Task<IEnumerable<ChurnReasonCodeModel>> HandleAsync(ChurnReasonCodeGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Each call sends a new, empty ReasonCodeGetAllQuery, and this handler keeps nothing
            // between calls, so every call reaches the web client.
            var reasonCodes = await this.reasonCodeWebClient.HandleAsync(new ReasonCodeGetAllQuery(), cancellationToken).ConfigureAwait(false);
            return reasonCodes.Select(r => new ChurnReasonCodeModel { Code = r.Code, Description = r.Description }).ToList();
        }
    }
}
