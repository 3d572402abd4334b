using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;

/// <summary>
/// Replaces the name and products of a group.
/// </summary>
public class AccountProductGroupChangeRequest : IAccountProductGroupRequest
{
    [Required]
    public string Name { get; set; }

    public IEnumerable<AccountProductGroupProductIdModel> ProductIds { get; set; }
}
