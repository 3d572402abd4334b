using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;

/// <summary>
/// Aggregate identifier.
/// </summary>
public class ChargifyProAddonIdentifier : AggregateIdentifier
{
    /// <summary>
    /// Marks Id as the identifier for the ChargifyProAddons collection, the same tag used on the
    /// aggregate's Id.
    /// </summary>
    [Identifier("ChargifyProAddons")]
    public sealed override string Id { get; set; } = null!;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChargifyProAddonIdentifier" /> class.
    /// </summary>
    public ChargifyProAddonIdentifier()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChargifyProAddonIdentifier" /> class.
    /// </summary>
    /// <param name="id">ID.</param>
    public ChargifyProAddonIdentifier(string id)
    {
        this.Id = id;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChargifyProAddonIdentifier" /> class.
    /// </summary>
    /// <param name="id">ID.</param>
    /// <param name="eTag">ETag.</param>
    public ChargifyProAddonIdentifier(string id, string eTag)
        : this()
    {
        // This overload also carries an ETag, which change requests require.
        this.Id = id;
        this.ETag = eTag;
    }
}
