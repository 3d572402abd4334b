/*
 * Carries the current software product model for refreshing a registration plan's product.
 * SoftwareProduct is marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationRefreshPlanSoftwareProductRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public SoftwareProductModel SoftwareProduct { get; set; }
    }
}
