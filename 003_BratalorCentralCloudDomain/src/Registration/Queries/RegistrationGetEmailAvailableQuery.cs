/*
 * Asks whether an email is available; the email is the one required field.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Queries;
using System.ComponentModel.DataAnnotations;

public class RegistrationGetEmailAvailableQuery
{
    [Required]
    public string Email { get; set; }
}
