/*
 * Reuses the list query's filters for a count; the constructor creates an empty one, so Query
 * starts non-null.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Queries;
using ZettaVision.CloudCore.Domain;

public class RegistrationGetCountQuery
{
    public RegistrationGetCountQuery()
    {
        Query = new RegistrationGetAllQuery();
    }

    public RegistrationGetAllQuery Query { get; set; }
}
