/*
 * Carries only the id of one registration to fetch, with no paging or filters.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Queries;
using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

public class RegistrationGetByIdQuery
{

    [Identifier("Registrations")]
    public string Id { get; set; }
}
