/*
 * Wraps a registration list query so the with-details request reuses its filters.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Queries;

public class RegistrationGetAllWithDetailsQuery
{
    public RegistrationGetAllQuery Query { get; set; }
}
