namespace Bratalor.Central.Cloud.Domain.Registration.Queries;
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;

[Identifier("Registrations")]
public class RegistrationGetAllQuery
{

    /// <summary>
    /// Paging is on by default; when Paged is false, the Paged comment says up to the query maximum
    /// or the default is returned.
    /// </summary>
    public RegistrationGetAllQuery()
    {
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    /// <summary>
    /// True if paging is to be used
    /// If not the maximum records in the query or default if not is returned
    /// </summary>
    public bool Paged { get; set; }

    /// <summary>
    /// The ids of the registrations to query
    /// </summary>
    public IEnumerable<string> Ids { get; set; }

    /// <summary>
    /// Each set filter narrows the query; a filter left null is not applied.
    /// </summary>
    public string Email { get; set; }

    public string UserId { get; set; }

    /// <summary>
    /// search text
    /// </summary>
    public string SearchText { get; set; }

    /// <summary>
    /// Records to be created on or after this date
    /// </summary>
    public DateTime? CreatedOnOrAfter { get; set; }

    /// <summary>
    /// Records to be created before this date
    /// </summary>
    public DateTime? CreatedBefore { get; set; }

    /// <summary>    
    /// Records to be modified on or after this date
    /// </summary>
    public DateTime? ModifiedOnOrAfter { get; set; }

    /// <summary>
    /// Records to be modified before this date
    /// </summary>
    public DateTime? ModifiedBefore { get; set; }

    /// <summary>
    /// Nullable so null means no filter, unlike false, which asks for registrations that are not
    /// completed.
    /// </summary>
    public bool? Completed { get; set; }

    /// <summary>
    /// Registrations processed with this status
    /// </summary>
    public ProcessStatusEnum? ProcessInfoStatus { get; set; }

    /// <summary>
    /// Registrations processed with this customerId
    /// </summary>
    public string ProcessInfoCustomerId { get; set; }

    /// <summary>
    /// Registrations that have a referral
    /// </summary>
    public bool? HasReferral { get; set; }

    /// <summary>
    /// Registrations that have a referral customerId
    /// </summary>
    public bool? HasReferralCustomerId { get; set; }

    /// <summary>
    /// Registrations that have a referral code
    /// </summary>
    public bool? HasReferralCode { get; set; }

    /// <summary>
    /// Registrations that have a payment token error
    /// </summary>
    public bool? HasPaymentTokenError { get; set; }

    /// <summary>
    /// The software type id required to full fill the query.  e.g. Bratalor Pro
    /// </summary>
    public string PlanSoftwareProductId { get; set; }
}
