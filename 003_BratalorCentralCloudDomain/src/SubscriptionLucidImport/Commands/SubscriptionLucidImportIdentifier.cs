/*
 * Identifies a subscription Lucid import aggregate by id, optionally with an ETag, through empty,
 * id-only and id-plus-ETag constructors. Id is overridden and sealed with the
 * SubscriptionLucidImports identifier that the aggregate's Id also carries.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;

public class SubscriptionLucidImportIdentifier : AggregateIdentifier
{
    public SubscriptionLucidImportIdentifier()
    {
    }

    public SubscriptionLucidImportIdentifier(string id)
    {
        Id = id;
    }

    public SubscriptionLucidImportIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("SubscriptionLucidImports")]
    public override sealed string Id { get; set; } = default!;
}
