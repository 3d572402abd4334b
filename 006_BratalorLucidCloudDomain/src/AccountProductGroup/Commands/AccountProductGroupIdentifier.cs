/*
 * Addresses one product group by its account id and group id, with an optional ETag taken from the
 * base identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands;

/// <summary>
/// Identifies one AccountProductGroup; the ETag is optional and inherited.
/// </summary>
public class AccountProductGroupIdentifier : AggregateIdentifier
{
    public AccountProductGroupIdentifier()
    {
    }

    /// <summary>
    /// Leaves the inherited ETag unset, for reads and deletes that don't need it.
    /// </summary>
    public AccountProductGroupIdentifier(string accountId, string id)
    {
        AccountId = accountId;
        Id = id;
    }

    public AccountProductGroupIdentifier(string accountId, string id, string eTag)
    {
        AccountId = accountId;
        Id = id;
        ETag = eTag;
    }

    [Identifier("Accounts")]
    public string AccountId { get; set; }

    /// <summary>
    /// Sealed, so types derived from this one cannot replace how the id is marked.
    /// </summary>
    [Identifier("AccountProductGroups")]
    public sealed override string Id { get; set; }
}
