/*
 * Wraps a services listing query for the summary form of results.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

[Identifier( "Services" )]
public class ServiceGetAllSummariesQuery
{
    public ServiceGetAllQuery Query { get; set; }
}
