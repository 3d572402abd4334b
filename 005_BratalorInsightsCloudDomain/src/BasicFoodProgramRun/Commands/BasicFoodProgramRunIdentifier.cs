/*
 * Identifies one basic food program run by account id and run id, with an optional ETag taken from
 * the base identifier. The change commands require all three.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands
{
    public class BasicFoodProgramRunIdentifier : AggregateIdentifier
    {
        public BasicFoodProgramRunIdentifier()
        {
        }

        public BasicFoodProgramRunIdentifier(string accountId, string id)
        {
            this.AccountId = accountId;
            this.Id = id;
        }

        public BasicFoodProgramRunIdentifier(string accountId, string id, string eTag)
        {
            this.AccountId = accountId;
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Each key is tagged with a collection name. Id is sealed, so derived types cannot
        /// override it again.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("BasicFoodProgramRuns")]
        public override sealed string Id { get; set; }
    }
}
