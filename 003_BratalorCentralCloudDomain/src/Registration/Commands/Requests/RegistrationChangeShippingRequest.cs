/*
 * Changes shipping by naming a shipping method id, which is required, plus an optional address,
 * addressee, phone and hand cradle serial number.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Address.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeShippingRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string MethodId { get; set; }
        public StreetAddressModel Address { get; set; }
        public string Addressee { get; set; }
        public string Phone { get; set; }
        public string HandCradleSerialNumber { get; set; }
    }
}
