using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.User.Queries;

/// <summary>
///     Query for the Central roles of one user
/// </summary>
public class UserGetRolesByIdQuery
{
    [Identifier("Users")]
    public string Id { get; set; }
}
