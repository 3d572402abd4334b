/*
 * Changes a registration aggregate's currency, carrying the new currency code together with the
 * software product and priced items to reprice against.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeCurrencyForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string Currency { get; set; }
        /// <summary>
        /// Items is optional, unlike Currency and SoftwareProduct, which are marked required.
        /// </summary>
        public IEnumerable<RegistrationItemCreateForAggregateRequest> Items { get; set; }

        [Required]
        public SoftwareProductModel SoftwareProduct { get; set; }
    }
}
