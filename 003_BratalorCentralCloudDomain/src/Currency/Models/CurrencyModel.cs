/*
 * Describes one currency by its Id, with Default marking the site's primary currency.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Currency.Models;

public class CurrencyModel
{
    [Required]
    public string? Id { get; set; }
    public bool Default { get; set; }
    
    public CurrencyModel()
    {
        Default = false;
    }
}
