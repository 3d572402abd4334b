/*
 * Copies the gender and age restrictions from a model into properties that only this class sets.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// The gender and age restrictions of an item, as an aggregate keeps them.
    /// </summary>
    public class ClientRestrictionsValueObject
    {
        private ClientRestrictionsValueObject()
        {
        }

        public ClientRestrictionsValueObject(ClientRestrictionsModel model)
        {
            this.GenderRestriction = model.GenderRestriction;
            // Builds a new AgeRestrictionModel holding just the minimum and maximum ages instead
            // of keeping the model's own object, so later changes to the source object do not show
            // here; a null AgeRestriction stays null.
            this.AgeRestriction = model.AgeRestriction == null ? null : new AgeRestrictionModel
            {
                MinimumAllowedAge = model.AgeRestriction.MinimumAllowedAge,
                MaximumAllowedAge = model.AgeRestriction.MaximumAllowedAge
            };
        }

        public GenderRestrictionEnum? GenderRestriction { get; private set; }

        public AgeRestrictionModel AgeRestriction { get; private set; }
    }
}
