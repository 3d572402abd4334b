/*
 * Carries what an events reader needs to list one distributor's events: its id, the page settings
 * and the order.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// The event list of one distributor.
/// </summary>
[Identifier("Events")]
public class DistributorGetAllEventsQuery
{
    [Identifier("Distributors")]
    public string Id { get; set; }

    public PageParametersModel PageParameters { get; set; }

    /// <summary>
    /// Stays false unless set, since no constructor assigns it.
    /// </summary>
    public bool OrderReversed { get; set; }
}
