/*
 * Describes a software product offered for sale. Id, SystemId, Name, Currency, ImageUrl and
 * AgreementId are required strings. Setup, Subscription, HandCradle and Addons are optional parts,
 * each priced in its own model. The boolean flags say whether medical credentials, a library,
 * gender or date of birth are required, whether a free tier remains after cancellation, and how
 * referrals apply.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Validators;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

public class SoftwareProductModel
{
    [Required]
    public string Id { get; set; }

    [Required]
    public string SystemId { get; set; }

    [Required]
    public string Name { get; set; }

    [Required]
    public string Currency { get; set; }

    [Required]
    public string ImageUrl { get; set; }

    [Required]
    public string AgreementId { get; set; }

    public SoftwareProductSetupModel Setup { get; set; }

    public SoftwareProductSubscriptionModel Subscription { get; set; }

    public SoftwareProductHandCradleModel HandCradle { get; set; }

    [Required]
    public bool MedicalCredentialsRequired { get; set; }

    [Required]
    public bool LibraryRequired { get; set; }

    public IEnumerable<SoftwareProductAddonModel> Addons { get; set; }

    [Required]
    public bool FreeTierWhenCanceled { get; set; }

    [Required]
    public bool GenderRequired { get; set; }

    [Required]
    public bool DateOfBirthRequired { get; set; }

    /// <summary>
    /// Nullable, so a product can have no minimum age at all.
    /// </summary>
    public int? MinimumAge { get; set; }

    [Required]
    public bool HasReferralProgram { get; set; }

    public bool UseReferralCode { get; set; }
}
