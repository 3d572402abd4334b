/*
 * Names an item by id with a quantity, both marked required, and carries no price or name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationItemCreateRequest
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public int Quantity { get; set; }
    }
}
