// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Models;

namespace ZettaVision.CloudCore.Domain.User.Queries;

public class UserGetByIdQuery
{
    [Identifier("Users")]
    public string Id { get; set; }
}

/// <summary>Users filtered by each field that is set (Ids: any of; Email: equal; LastModifiedDateOnOrAfter: at or after).</summary>
public class UserGetAllQuery
{
    public IEnumerable<string> Ids { get; set; }

    public string Email { get; set; }

    public DateTime? LastModifiedDateOnOrAfter { get; set; }

    public UserSortPropertyEnum Sort { get; set; }

    public bool SortAscending { get; set; }

    public PageParametersModel PageParameters { get; set; }
}
