/*
 * Holds an account's license (subscription id, expiration date, distributor id and type), built
 * from a create request and updated from a change request. Checks run inside the private setters,
 * so the constructor and Apply share them.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.Account.Aggregate.Entities
{
    public class AccountLicenseEntity
    {
        #region Constructors

        /// <summary>
        /// No setter runs here, so both string fields stay null and only Type gets a value,
        /// Business.
        /// </summary>
        private AccountLicenseEntity()
        {
            Type = AccountLicenseTypeEnum.Business;
        }

        public AccountLicenseEntity(AccountCreateLicenseRequest request)
        {
            SubscriptionId = request.SubscriptionId;
            ExpirationDate = request.ExpirationDate;
            DistributorId = request.DistributorId;
            Type = request.Type;
        }
        #endregion constructors


        #region methods

        /// <summary>
        /// SubscriptionId is kept as is. Fields are set in order, so if the DistributorId check
        /// throws, ExpirationDate has already changed.
        /// </summary>
        public void Apply(AccountChangeLicenseRequest request) {
            ExpirationDate = request.ExpirationDate;
            DistributorId = request.DistributorId;
            Type = request.Type;
        }

        #endregion
        #region Properties
        public string SubscriptionId
        {
            get => subscriptionId;
            private set
            {
                // The check comes before the assignment, so if it throws, the old value stays.
                RequiredStringValidator.Validate(value, nameof(SubscriptionId));
                subscriptionId = value;
            }
        }
        private string subscriptionId;

        public DateTime ExpirationDate
        {
            get => expirationDate;
            private set => expirationDate = value.NormalizeAndValidateKind();

        }
        private DateTime expirationDate;

        public string DistributorId
        {
            get => distributorId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(DistributorId));
                distributorId = value;
            }
        }
        private string distributorId;

        public AccountLicenseTypeEnum Type { get; private set; }

        #endregion
    }
}
