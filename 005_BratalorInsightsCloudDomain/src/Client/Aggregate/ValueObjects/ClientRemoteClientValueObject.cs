/*
 * Stores the account id, client id and link date of a remote client. Both ids must pass
 * RequiredStringValidator, and the date is copied unchanged from the model.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientRemoteClientValueObject
    {
        private string accountId;
        private string id;

        private ClientRemoteClientValueObject()
        {
            // Gives LinkedDate a fixed default, since no model supplies one on this path; both ids
            // stay unset.
            LinkedDate = new DateTime(2020, 01, 01);
        }

        public ClientRemoteClientValueObject(ClientRemoteClientModel model)
        {
            this.AccountId = model.AccountId;
            this.Id = model.Id;
            this.LinkedDate = model.LinkedDate;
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

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(Id));

                id = value;
            }
        }

        public DateTime LinkedDate { get; set; }
    }
}
