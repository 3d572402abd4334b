using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;

/// <summary>
/// Input for creating a named group of distributor products in an account.
/// </summary>
public class AccountProductGroupCreateRequest : IAccountProductGroupRequest
{
    [Required]
    public string Name { get; set; }

    public IEnumerable<AccountProductGroupProductIdModel> ProductIds { get; set; }
}
