/*
 * Names one service by Id, with a language for the result.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

public class ServiceGetByIdQuery
{
    [Identifier("Services")]
    public string Id { get; set; }
    public string Language { get; set; }
}
