/*
 * Holds the list filters for remote users: paging, a set of ids and an earliest creation date. The
 * constructor defaults to created date descending, so a caller who sets no order gets the
 * newest-created remote users first.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

/// <summary>
/// List filters for remote users.
/// </summary>
[Identifier("RemoteUsers")]
public class RemoteUserGetAllQuery
{
    public RemoteUserGetAllQuery()
    {
        OrderBy = RemoteUserOrderByEnum.CreatedDate;
        OrderByDirection = OrderByDirectionEnum.Desc;
    }

    public PageParametersModel PageParameters { get; set; }

    public IEnumerable<string> Ids { get; set; }

    public DateTime? CreatedOnOrAfter { get; set; }

    public RemoteUserOrderByEnum OrderBy { get; set; }

    public OrderByDirectionEnum OrderByDirection { get; set; }
}
