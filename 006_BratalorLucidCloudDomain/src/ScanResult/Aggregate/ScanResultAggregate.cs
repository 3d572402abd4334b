/*
 * Builds a scan result record for an account from an add request. The identity fields go through
 * RequiredStringValidator, and preferences and client context are wrapped in value objects whose
 * setters reject null. Every setter is private, so values are assigned only through the public
 * constructor.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Scan.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Aggregate;
public class ScanResultAggregate : IAggregate
{
    private string clientId = null!;
    private string accountId = null!;
    private string id = null!;
    private ClientContextValueObject clientContext = null!;
    private ScanPreferencesValueObject preferences = null!;

    /// <summary>
    /// The parameterless constructor is private; the shown code builds instances only through the
    /// identifier-and-request constructor.
    /// </summary>
    private ScanResultAggregate()
    {
    }

    [Identifier("Accounts")]
    public string AccountId
    {
        get => accountId;
        // Values that RequiredStringValidator refuses stop construction; Id and ClientId follow
        // the same rule.
        private set
        {
            RequiredStringValidator.Validate(value, nameof(AccountId));
            accountId = value;
        }
    }

    [Identifier("ScanResults")]
    public string Id
    {
        get => id;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(Id));
            id = value;
        }
    }

    [Required]
    public string ClientId
    {
        get => clientId;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(ClientId));
            clientId = value;
        }
    }

    public ScanPreferencesValueObject Preferences
    {
        get => preferences;
        private set
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(Preferences));
            }
            preferences = value;
        }
    }

    [Required]
    public ClientContextValueObject ClientContext
    {
        get => clientContext;
        private set
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(ClientContext));
            }
            clientContext = value;
        }
    }

    public double Range { get; private set; }

    public ScanResultOverviewModel Overview { get; private set; } = null!;

    public IEnumerable<ScanResultSystemModel> Systems { get; private set; } = null!;

    public IEnumerable<ScanResultBiomarkerModel> Biomarkers { get; private set; } = null!;

    public IEnumerable<ScanResultProductModel>? Products { get; private set; }

    public IEnumerable<ScanResultServiceModel>? Services { get; private set; }

    public ScanResultAggregate(ScanResultIdentifier identifier, ScanResultAddForAggregateRequest request)
    {
        AccountId = identifier.AccountId;
        Id = identifier.Id;
        ClientId = request.ClientId;
        // A null request value is passed on as null instead of reaching the value-object
        // constructor, so the setter throws ArgumentNullException naming Preferences;
        // ClientContext is handled the same way.
        Preferences = request.Preferences == null ? null! : new(request.Preferences);
        ClientContext = request.ClientContext == null ? null! : new(request.ClientContext);
        Range = request.Range;
        // Overview and the collections are assigned as given, with no null check, so the aggregate
        // keeps the same collection instances the request held.
        Overview = request.Overview;
        Systems = request.Systems;
        Biomarkers = request.Biomarkers;
        Products = request.Products;
        Services = request.Services;
    }
}
