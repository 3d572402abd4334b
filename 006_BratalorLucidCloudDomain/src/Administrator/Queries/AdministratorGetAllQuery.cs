/*
 * Filters, paging and ordering for the administrator list.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

/// <summary>
/// List filters for administrators; null filters are left unset.
/// </summary>
[Identifier("Administrators")]
public class AdministratorGetAllQuery
{
    public AdministratorGetAllQuery()
    {
        // Unless the caller sets another order, the newest-modified administrators come first.
        OrderBy = AdministratorOrderByEnum.LastModifiedDate;
        OrderByDirection = OrderByDirectionEnum.Desc;
    }

    public PageParametersModel PageParameters { get; set; }

    /// <summary>
    /// A null filter is left out of the query, so a query with nothing set lists every
    /// administrator.
    /// </summary>
    public IEnumerable<string> Ids { get; set; }

    public string UserId { get; set; }

    public IEnumerable<string> UserIds { get; set; }

    /// <summary>
    /// Nullable, so null means both archived and active administrators.
    /// </summary>
    public bool? Archived { get; set; }

    public string SearchText { get; set; }

    public DateTime? ModifiedOnOrAfter { get; set; }

    public AdministratorOrderByEnum OrderBy { get; set; }

    public OrderByDirectionEnum OrderByDirection { get; set; }
}
