/*
 * Lists scan count runs a page at a time; PageParameters is not marked Required.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Queries;

[Identifier("ScanCountRuns")]
public class ScanCountRunGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
}
