/*
 * Holds a business profile's distributor link: a required distributor ID and an optional rank ID,
 * both copied from a model.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountBusinessProfileDistributorInfoValueObject
    {
        private string distributorId;
        private string rankId;
        
        private AccountBusinessProfileDistributorInfoValueObject()
        {
        }

        public AccountBusinessProfileDistributorInfoValueObject(AccountBusinessProfileDistributorInfoModel model)
        {
            DistributorId = model.DistributorId;
            RankId = model.RankId;
        }
        public string DistributorId
        {
            get => distributorId;
            private set
            {
                // An empty or missing distributor ID throws during construction, so any stored
                // distributor info carries an ID.
                RequiredStringValidator.Validate(value, nameof(DistributorId));
                distributorId = value;
            }
        }

        public string RankId
        {
            get => rankId;
            private set
            {
                rankId = value;
            }
        }
    }
}
