using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands.Requests;

/// <summary>
///     Request used for changing a AccountServiceGroup
/// </summary>
public class AccountServiceGroupChangeRequest : IAccountServiceGroupRequest
{
    /// <summary>
    ///Gets or sets the name of the AccountServiceGroup
    /// </summary>
    [Required]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the ids of the services in the AccountServiceGroup
    /// </summary>
    public IEnumerable<string> ServiceIds { get; set; }
}
