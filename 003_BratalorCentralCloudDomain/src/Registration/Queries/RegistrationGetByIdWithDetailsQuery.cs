/*
 * Wraps a by-id query so the with-details request reuses the same id.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Queries;

public class RegistrationGetByIdWithDetailsQuery
{
    public RegistrationGetByIdQuery Query { get; set; }
}
