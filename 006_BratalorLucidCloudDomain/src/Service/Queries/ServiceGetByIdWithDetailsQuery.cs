/*
 * Names one service by Id for a detailed read, with a language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

public class ServiceGetByIdWithDetailsQuery
{
    [Identifier("Services")]
    public string Id { get; set; }
    public string Language { get; set; }
}
