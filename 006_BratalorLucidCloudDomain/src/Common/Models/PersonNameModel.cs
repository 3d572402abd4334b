/*
 * Holds a first and last name without checks; GetFullName joins the non-blank parts with a single
 * space.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// A person's name.
/// </summary>
public class PersonNameModel
{
    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string GetFullName() => string.Join(" ", new[] { FirstName, LastName }.Where(n => !string.IsNullOrWhiteSpace(n)));

    public override string ToString() => GetFullName();
}
