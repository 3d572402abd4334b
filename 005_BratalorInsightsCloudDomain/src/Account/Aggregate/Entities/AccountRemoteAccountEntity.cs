/*
 * Tracks a linked remote account by id, with an archived flag and a timestamp. Building it from an
 * add request sets Archived to false and stamps Date with the current UTC time rather than a value
 * from the request. A later change-archived request only sets the flag, through Apply.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities
{

    public class AccountRemoteAccountEntity
    {
        private string id;
        private AccountRemoteAccountEntity()
        {
            Archived = false;
        }
        public AccountRemoteAccountEntity(AccountAddRemoteAccountRequest request)
        {
            Id = request.Id;
            Archived = false;
            Date = DateTime.UtcNow;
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

        public bool Archived { get; set; }

        public DateTime Date { get; set; }

        public void Apply(AccountRemoteAccountChangeArchivedRequest request)
        {
            Archived = request.Archived;
        }
    }
}
