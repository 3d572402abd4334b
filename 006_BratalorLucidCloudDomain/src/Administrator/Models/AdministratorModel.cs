/*
 * Read model of an administrator: its id and ETag, aggregate info, the user id it belongs to, the
 * person's name, its roles and whether it is archived.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Models;

/// <summary>
/// Read model of an administrator.
/// </summary>
public class AdministratorModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string UserId { get; set; }

    public PersonNameModel Name { get; set; }

    public IEnumerable<AdministratorRoleEnum> Roles { get; set; }

    public bool Archived { get; set; }
}
