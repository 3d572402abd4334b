/*
 * Identifies an advanced food run by account id and run id. A third constructor also sets the ETag
 * inherited from AggregateIdentifier, and each key property carries an Identifier attribute naming
 * its collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands
{
    public class AdvancedFoodProgramRunIdentifier : AggregateIdentifier
    {
        public AdvancedFoodProgramRunIdentifier()
        {
        }

        public AdvancedFoodProgramRunIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public AdvancedFoodProgramRunIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AdvancedFoodProgramRuns")]
        public sealed override string Id { get; set; }
    }
}
