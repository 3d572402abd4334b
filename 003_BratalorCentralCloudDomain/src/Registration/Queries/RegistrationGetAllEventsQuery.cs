/*
 * Carries the parameters for listing one registration's events: the registration id, optional
 * paging settings and an order flag that starts as false.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Queries;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain;

[Identifier("Events")]
public class RegistrationGetAllEventsQuery
{
    public RegistrationGetAllEventsQuery()
    {
        this.OrderReversed = false;
    }

    [Identifier("Registrations")]
    public string Id { get; set; }

    /// <summary>
    /// It is the paging settings
    /// </summary>
    public PageParametersModel PageParameters { get; set; }

    public bool OrderReversed { get; set; }
}
