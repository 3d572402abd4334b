/*
 * Carries the parameters for listing one service's events: the service Id, paging settings and an
 * order flag that starts false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

[Identifier("Events")]
public class ServiceGetAllEventsQuery
{
    public ServiceGetAllEventsQuery()
    {
        OrderReversed = false;
    }

    [Identifier("Services")]
    public string Id { get; set; }
    
    public PageParametersModel PageParameters { get; set; }
    public bool OrderReversed { get; set; }
}
