/*
 * Wraps scan preference choices taken from a ScanPreferencesModel: a required distributor id, an
 * optional region id, and three id lists that are cleaned through
 * UniqueIdsValidator.CleanAndValidate on every assignment. The list setters are public, so the
 * cleaning also applies to changes made after construction, while DistributorId and
 * DistributorRegionId can only be set inside the class.
 */
using System;
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain;

using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Aggregate.ValueObjects;

public class ScanPreferencesValueObject
{
    private IEnumerable<string> accountProductGroupIds;
    private IEnumerable<string> accountServiceGroupIds;
    private IEnumerable<string> distributorCategoryIds;
    private string distributorId;

    public ScanPreferencesValueObject(ScanPreferencesModel model)
    {
        // A null model throws ArgumentNullException before any property is touched.
        if (model == null)
        {
            throw new ArgumentNullException("model");
        }

        // DistributorId is validated first; DistributorRegionId is copied as is, with no check, so
        // it may be null or empty.
        this.DistributorId = model.DistributorId;
        this.DistributorRegionId = model.DistributorRegionId;
        this.DistributorCategoryIds = model.DistributorCategoryIds;
        this.AccountProductGroupIds = model.AccountProductGroupIds;
        this.AccountServiceGroupIds = model.AccountServiceGroupIds;
    }

    /// <summary>
    /// No validator runs here, so every member starts null.
    /// </summary>
    private ScanPreferencesValueObject()
    {
    }

    public IEnumerable<string> AccountProductGroupIds
    {
        get
        {
            return this.accountProductGroupIds;
        }

        set
        {
            this.accountProductGroupIds = UniqueIdsValidator.CleanAndValidate(value, "AccountProductGroupIds");
        }
    }

    public IEnumerable<string> AccountServiceGroupIds
    {
        get
        {
            return this.accountServiceGroupIds;
        }

        set
        {
            this.accountServiceGroupIds = UniqueIdsValidator.CleanAndValidate(value, "AccountServiceGroupIds");
        }
    }

    public IEnumerable<string> DistributorCategoryIds
    {
        get
        {
            return this.distributorCategoryIds;
        }

        set
        {
            this.distributorCategoryIds = UniqueIdsValidator.CleanAndValidate(value, "DistributorCategoryIds");
        }
    }

    public string DistributorId
    {
        get
        {
            return this.distributorId;
        }

        private set
        {
            RequiredStringValidator.Validate(value, "DistributorId");
            this.distributorId = value;
        }
    }

    public string DistributorRegionId { get; private set; }
}
