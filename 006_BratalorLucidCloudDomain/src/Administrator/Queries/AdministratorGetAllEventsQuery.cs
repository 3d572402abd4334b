using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

/// <summary>
/// The event list of one administrator.
/// </summary>
[Identifier("Events")]
public class AdministratorGetAllEventsQuery
{
    /// <summary>
    /// The administrator whose events are listed.
    /// </summary>
    [Identifier("Administrators")]
    public string Id { get; set; }

    public PageParametersModel PageParameters { get; set; }

    /// <summary>
    /// When true, the events come back in reversed order.
    /// </summary>
    public bool OrderReversed { get; set; }
}
