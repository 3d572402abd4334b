/*
 * Carries new license values: expiration date, distributor id and type. It has no subscription id,
 * and the handler looks up the distributor only when its id changes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeLicenseRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public DateTime ExpirationDate { get; set; }

        [Required]
        public string DistributorId { get; set; }

        [Required]
        public AccountLicenseTypeEnum Type { get; set; }
    }
}
