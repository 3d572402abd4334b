/*
 * Wraps a required events query, reusing its id, paging and order fields.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Queries;
using System.ComponentModel.DataAnnotations;

public class RegistrationGetAllEventsWithDetailsQuery
{
    [Required]
    public RegistrationGetAllEventsQuery Query { get; set; }
}
