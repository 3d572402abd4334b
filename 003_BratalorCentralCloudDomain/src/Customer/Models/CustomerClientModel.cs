/*
 * Carries the client fields of one import row. Gender is nullable, so a row may lack it, and
 * ParentEmail is a second address kept apart from the client's own Email.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerClientModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string ParentEmail { get; set; }
        public GenderEnum? Gender { get; set; }
        public DateModel DateOfBirth { get; set; }
    }
}
