/*
 * Builds the value object from a PersonNameSummaryModel, rejecting a null model and trimming each
 * name; private setters keep the names fixed afterwards.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// First and last name kept on an aggregate; both are kept trimmed.
    /// </summary>
    public class PersonNameSummaryValueObject
    {
        private PersonNameSummaryValueObject()
        {
        }

        public PersonNameSummaryValueObject(PersonNameSummaryModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Null stays null, and a name made only of spaces becomes an empty string, not null.
            FirstName = model.FirstName?.Trim();
            LastName = model.LastName?.Trim();
        }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }
    }
}
