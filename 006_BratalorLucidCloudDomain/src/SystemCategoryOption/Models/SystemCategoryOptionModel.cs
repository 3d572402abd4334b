/*
 * Describes a system category option: its Id, display name and archive state, all marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Models;

public class SystemCategoryOptionModel
{
    [Required]
    public string Id { get; set; }

    [Required]
    public string Name { get; set; }
    
    [Required]
    public bool Archived { get; set; }
}
