/*
 * Refreshes prices on a registration aggregate using optional priced items and the required
 * software product model.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationRefreshPricesForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        public IEnumerable<RegistrationItemCreateForAggregateRequest> Items { get; set; }

        [Required]
        public SoftwareProductModel SoftwareProduct { get; set; }
    }
}
