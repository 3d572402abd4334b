/*
 * Holds one Pro addon record: an id, a required name, an optional handle, a sorted alias list for
 * each, and an archived flag. Every property has a private setter that checks its value, so state
 * changes only through the public constructor or Apply. Both of these assign the properties and
 * then run ValidateHandleAndAliases and ValidateNameAndAliases, which reject a current name or
 * handle that also appears, after normalization, in its own alias list. Apply passes the previous
 * name and handle to AliasManager before it overwrites them.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Aggregate;

/// <summary>
/// Aggregate object.
/// </summary>
public class ChargifyProAddonAggregate : IAggregate
{
    /// <summary>
    /// The Id and Name getters use the null-forgiving operator because the public constructor
    /// assigns both through their checking setters.
    /// </summary>
    private string? id;

    private string? handle;
    private IEnumerable<string>? handleAliases;

    private string? name;
    private IEnumerable<string>? aliases;

    private ChargifyProAddonAggregate()
    {
    }

    /// <summary>
    /// Zcp id.
    /// </summary>
    [Identifier("ChargifyProAddons")]
    public string Id
    {
        get
        {
            return this.id!;
        }

        private set
        {
            RequiredStringValidator.Validate(value, nameof(this.Id));

            this.id = value;
        }
    }

    /// <summary>
    /// Handle.
    /// </summary>
    public string? Handle
    {
        get
        {
            return this.handle;
        }

        private set
        {
            // Null and empty are both stored as null, so an empty handle means no handle and skips
            // the length rule.
            if (string.IsNullOrEmpty(value))
            {
                this.handle = null;

                return;
            }

            // A handle of exactly 100 characters is allowed and one of 101 throws.
            if (value.Length > 100)
            {
                throw new ArgumentException($"Invalid handle '{value}'. Handle cannot be longer that 100 characters.");
            }

            this.handle = value;
        }
    }

    /// <summary>
    /// Handle aliases.
    /// </summary>
    public IEnumerable<string>? HandleAliases
    {
        get
        {
            return this.handleAliases;
        }

        private set
        {
            // An empty sequence is stored as null, so readers see null rather than an empty list.
            if (value == null || !value.Any())
            {
                this.handleAliases = null;

                return;
            }

            if (value.Any(a => string.IsNullOrEmpty(a)))
            {
                throw new ArgumentException("Handle Aliases cannot contain items that are blank.");
            }

            if (value.Any(a => a.Length > 100))
            {
                throw new ArgumentException("Handle Aliases cannot contain items longer that 100 characters.");
            }

            // Duplicates are found by comparing the count of distinct normalized values with the
            // raw count; for example ["a", "a"] gives 1 distinct against 2 items and throws.
            if (value.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)).Distinct().Count() != value.Count())
            {
                throw new ArgumentException("Handle Aliases cannot contain duplicates.");
            }

            // Stored sorted with the default string comparer, so the caller's order is not kept.
            this.handleAliases = value.OrderBy(a => a);
        }
    }

    /// <summary>
    /// Name.
    /// </summary>
    public string Name
    {
        get
        {
            return this.name!;
        }

        private set
        {
            RequiredStringValidator.Validate(value, nameof(this.Name));

            if (value.Length > 100)
            {
                throw new ArgumentException($"Invalid name '{value}'. Name cannot be longer that 100 characters.");
            }

            // Name aliases reject commas as well, so the comma rule covers the name and all its
            // aliases.
            if (value.Contains(","))
            {
                throw new ArgumentException($"Invalid name '{value}'. Name cannot contain a comma.");
            }

            this.name = value;
        }
    }

    /// <summary>
    /// Aliases.
    /// </summary>
    public IEnumerable<string>? Aliases
    {
        get
        {
            return this.aliases;
        }

        private set
        {
            if (value == null || !value.Any())
            {
                this.aliases = null;

                return;
            }

            if (value.Any(a => string.IsNullOrEmpty(a)))
            {
                throw new ArgumentException("Aliases cannot contain items that are blank.");
            }

            if (value.Any(a => a.Length > 100))
            {
                throw new ArgumentException("Aliases cannot contain items longer that 100 characters.");
            }

            if (value.Any(a => a.Contains(",")))
            {
                throw new ArgumentException("Aliases cannot contain commas.");
            }

            // Same duplicate test as for handle aliases, on normalized values.
            if (value.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)).Distinct().Count() != value.Count())
            {
                throw new ArgumentException("Aliases cannot contain duplicates.");
            }

            this.aliases = value.OrderBy(a => a);
        }
    }

    /// <summary>
    /// True if the item is in Chargify but no longer in Pro. False/null if the item is in Chargify and is still in Pro.
    /// </summary>
    public bool Archived { get; private set; }

    /// <summary>
    /// Creates a new aggregate.
    /// </summary>
    /// <param name="identifier">Identifier.</param>
    /// <param name="request">Request model.</param>
    public ChargifyProAddonAggregate(ChargifyProAddonIdentifier identifier, ChargifyProAddonAddRequest request)
    {
        // The cross-property checks run only after every property is assigned. The add request
        // carries no aliases, so both alias lists are still null here and those checks return
        // early.
        this.Id = identifier.Id;
        this.Archived = false;
        this.Name = request.Name;
        this.Handle = request.Handle;

        this.ValidateHandleAndAliases();
        this.ValidateNameAndAliases();
    }

    private void ValidateHandleAndAliases()
    {
        // A null handle has nothing to clash with.
        if (this.Handle == null)
        {
            return;
        }

        if (this.HandleAliases == null || !this.HandleAliases.Any())
        {
            return;
        }

        // The handle and each alias are normalized before comparison, so an alias that differs
        // from the handle only in ways the normalizer removes is still rejected.
        if (this.HandleAliases.Any(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) == StringNormalizer.Normalize(this.Handle, StringNormalizerLevelEnum.Full)))
        {
            throw new InvalidOperationException("Handle cannot be in the handle aliases.");
        }
    }

    private void ValidateNameAndAliases()
    {
        // Name needs no null test here because the constructor and Apply both assign it before
        // this runs.
        if (this.Aliases == null || !this.Aliases.Any())
        {
            return;
        }

        if (this.Aliases.Any(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) == StringNormalizer.Normalize(this.Name, StringNormalizerLevelEnum.Full)))
        {
            throw new InvalidOperationException("Name cannot be in the aliases.");
        }
    }

    /// <summary>
    /// Apply changes to the aggregate.
    /// </summary>
    /// <param name="request">Request model.</param>
    public void Apply(ChargifyProAddonChangeRequest request)
    {
        // Checked first so an invalid name throws before the alias lists are changed.
        RequiredStringValidator.Validate(request.Name, nameof(request.Name));

        // Must run before Name and Handle are reassigned, since the current values are read here
        // and passed to AliasManager as the old ones.
        this.Aliases = AliasManager.UpdateAliases(this.Aliases, request.Name, this.Name);
        this.HandleAliases = AliasManager.UpdateAliases(this.HandleAliases, request.Handle, this.Handle);

        this.Name = request.Name;
        this.Handle = request.Handle;
        this.Archived = request.Archived;

        // Runs after every assignment so the final name, handle and alias lists are compared
        // together; if it throws, the new values are already set on this instance.
        this.ValidateHandleAndAliases();
        this.ValidateNameAndAliases();
    }
}
