/*
 * Holds the account that referred this one and when it did so, both taken from a model; AccountId
 * goes through RequiredStringValidator on every assignment, including in the constructor, while
 * Date is copied as given.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities
{

    public class AccountProReferredByEntity
    {
        private string accountId;
        private AccountProReferredByEntity(){}

        public AccountProReferredByEntity(AccountProReferredByModel model)
        {
            AccountId = model.AccountId;
            Date = model.Date;
        }

        public string AccountId
        {
            get
            {
                return accountId;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }

        }

        public DateTime Date { get; set; }
    }
}
