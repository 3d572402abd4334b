/*
 * Holds one scan's state: its account and scan ids, the owning client, a remote flag, whether the
 * client is a child, and three lists of product and system ids. Every property has a private
 * setter, so state changes only through the public constructor or the three Apply overloads.
 * Required strings go through RequiredStringValidator and are stored only after that call returns.
 * Id lists are replaced by whatever UniqueIdsValidator.CleanAndValidate returns, not by the
 * caller's sequence.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain;

using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.Scan.Commands;
using Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Aggregate;

public class ScanAggregate : IAggregate
{
    private string accountId;
    private IEnumerable<string> checkedProductIds;
    private IEnumerable<string> shoppingListProductIds;
    private IEnumerable<string> checkedSystemIds;
    private string clientId;
    private string id;

    /// <summary>
    /// Sets AccountId and Id from the identifier before ClientId, so identity is validated first.
    /// request.Request must be non-null, or reading its ClientId throws. The three id lists are not
    /// set here and stay null until the matching Apply call.
    /// </summary>
    public ScanAggregate(ScanIdentifier identifier, ScanCreateForAggregateRequest request)
    {
        this.AccountId = identifier.AccountId;
        this.Id = identifier.Id;
        this.ClientId = request.Request.ClientId;
        IsClientChild = request.IsClientChild;
        this.Remote = request.Request.Remote;
    }

    /// <summary>
    /// Leaves every field at its default, including a null IsClientChild.
    /// </summary>
    private ScanAggregate()
    {
    }

    [Identifier("Accounts")]
    public string AccountId
    {
        get
        {
            return this.accountId;
        }

        private set
        {
            RequiredStringValidator.Validate(value, "AccountId");
            this.accountId = value;
        }
    }

    public IEnumerable<string> ShoppingListProductIds
    {
        get
        {
            return this.shoppingListProductIds;
        }

        private set
        {
            this.shoppingListProductIds = UniqueIdsValidator.CleanAndValidate(value, "ShoppingListProductIds");
        }
    }

    public IEnumerable<string> CheckedProductIds
    {
        get
        {
            return this.checkedProductIds;
        }

        private set
        {
            this.checkedProductIds = UniqueIdsValidator.CleanAndValidate(value, "CheckedProductIds");
        }
    }

    public IEnumerable<string> CheckedSystemIds
    {
        get
        {
            return this.checkedSystemIds;
        }

        private set
        {
            this.checkedSystemIds = UniqueIdsValidator.CleanAndValidate(value, "CheckedSystemIds");
        }
    }

    [Required]
    public string ClientId
    {
        get
        {
            return this.clientId;
        }

        private set
        {
            RequiredStringValidator.Validate(value, "ClientId");
            this.clientId = value;
        }
    }

    [Identifier("Scans")]
    public string Id
    {
        get
        {
            return this.id;
        }

        private set
        {
            RequiredStringValidator.Validate(value, "Id");
            this.id = value;
        }
    }

    public bool Remote { get; private set; }

    /// <summary>
    /// The public constructor always fills this from a non-nullable bool, so null only occurs on
    /// instances built through the private constructor.
    /// </summary>
    public bool? IsClientChild { get; private set; }

    public void Apply(ScanChangeCheckedProductIdsRequest request)
    {
        CheckedProductIds = request.CheckedProductIds;
    }

    public void Apply(ScanChangeShoppingListProductIdsRequest request)
    {
        ShoppingListProductIds = request.ShoppingListProductIds;
    }

    public void Apply(ScanChangeCheckedSystemIdsRequest request)
    {
        CheckedSystemIds = request.CheckedSystemIds;
    }
}
