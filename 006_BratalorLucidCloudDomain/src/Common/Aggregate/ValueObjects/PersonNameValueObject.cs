/*
 * Holds a person's name copied from a PersonNameModel. The first name passes through
 * RequiredStringValidator in its setter, and the constructor uses that setter too. GetFullName
 * builds the display form from the two parts.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

/// <summary>
/// A stored person's name; the first name is required.
/// </summary>
public class PersonNameValueObject
{
    private string firstName;

    public PersonNameValueObject(PersonNameModel model)
    {
        if (model == null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        // FirstName goes through the validating setter before LastName is set.
        FirstName = model.FirstName;
        LastName = model.LastName;
    }

    private PersonNameValueObject()
    {
    }

    public string FirstName
    {
        get => firstName;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(FirstName));
            firstName = value;
        }
    }

    public string LastName { get; private set; }

    /// <summary>
    /// Joins the non-blank parts with one space: first "A" and last "B" give "A B", and a blank
    /// last name gives "A".
    /// </summary>
    public string GetFullName() => string.Join(" ", new[] { FirstName, LastName }.Where(n => !string.IsNullOrWhiteSpace(n)));

    public override string ToString() => GetFullName();
}
